/*
 * Fires at a targeted enemy and steadily pushes each projectile back along its launch direction,
 * so it slows, stops and then returns.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class Weapon_5 : Weapon
{
    private Vector2 dir;
    public override int type => 5;

    protected override void Fire(int currentNumber, object obj)
    {
        base.Fire(currentNumber);

        Enemy closestEnemy = EnemySpawner.instance.GetClosestEnemy(currentNumber);
        if (closestEnemy == null) return;

        Projectile5 projectile = ProjectileManager.instance.GetProjectile(type) as Projectile5;
        Rigidbody2D rb = projectile.rb;
        dir = (closestEnemy.transform.position - player.transform.position).normalized;
        // The small random spin changes only the transform; the velocity still follows dir.
        rb.transform.Rotate(0, 0, Random.Range(-2f, 2f));
        rb.velocity = dir * FunctionScript.GetProjSpd(info);
        projectile.initDir = dir;
        projectile.updateAct = OnUpdate;

        isSound = true;
    }

    private void OnUpdate(ProjectileBase projectileBase)
    {
        Projectile5 p = projectileBase as Projectile5;
        if (p.rb)
        {
            // E.g. with a fixedDeltaTime of 0.02 this removes 0.08 speed per call, so a launch
            // speed of 8 reverses after 100 calls.
            p.rb.velocity -= (Time.fixedDeltaTime * p.initDir * 4f); //要按照标的物的方向来  4f随便设置的
        }
    }
}
