using UnityEngine;
using Random = UnityEngine.Random;

public class Weapon_11 : Weapon
{
    public float height; //画面的范围
    public float width; //画面的范围

    public override int type => 11;

    public override void OnEquip(Player player)
    {
        base.OnEquip(player);
        height = Camera.main.orthographicSize;
        width = height / Screen.height * Screen.width;
    }

    protected override void Fire(int currentNumber, object obj)
    {
        base.Fire(currentNumber);
        // The index is passed so that each projectile in a volley can pick a different near enemy.
        Enemy closestEnemy = EnemySpawner.instance.GetClosestEnemy(currentNumber);
        if (closestEnemy == null) return;

        Projectile11 projectile = ProjectileManager.instance.GetProjectile(type) as Projectile11;
        projectile.initDir = closestEnemy.transform.position - player.transform.position;
        projectile.MoveAlong(projectile.initDir);

        projectile.updateAct = OnUpdate;

        isSound = true;
    }

    /// <summary>
    /// Bounces the projectile off the edges of the screen-sized box around the player by flipping
    /// its direction axis, when it is beyond an edge and still heading away from the player.
    /// </summary>
    private void OnUpdate(ProjectileBase baseProjectile)
    {
        var projectile = baseProjectile as Projectile11;
        // Edge checks use the half-sizes measured when the weapon was equipped, so a later resize
        // does not change them.
        var offset = projectile.transform.position - player.transform.position;
        if (Mathf.Abs(offset.x) > width && offset.x * projectile.initDir.x > 0)
        {
            projectile.initDir = projectile.initDir.WithV2(x: -projectile.initDir.x);
            projectile.MoveAlong(projectile.initDir);
        }

        if (Mathf.Abs(offset.y) > height && offset.y * projectile.initDir.y > 0)
        {
            projectile.initDir = projectile.initDir.WithV2(y: -projectile.initDir.y);
            projectile.MoveAlong(projectile.initDir);
        }
    }
}
