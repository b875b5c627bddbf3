/*
 * Aims each projectile from the player at the enemy at index 0 by rotating it, and plays the fire
 * sound on every shot.
 */
using UnityEngine;

public class Weapon_13 : Weapon
{
    public override int type => 13;

    protected override void Fire(int currentNumber, object obj)
    {
        base.Fire(currentNumber);

        Enemy closestEnemy = EnemySpawner.instance.GetClosestEnemy(0);
        if (closestEnemy == null) return;

        Vector2 dir = closestEnemy.transform.position - player.transform.position;
        var projectile = ProjectileManager.instance.GetProjectile(type);
        projectile.transform.position = player.transform.position;
        // Atan2 gives radians, which are converted to degrees; e.g. an enemy straight above gives
        // 90.
        float rotAngle = Mathf.Atan2(dir.y, dir.x) / Mathf.PI * 180;
        projectile.transform.rotation = Quaternion.Euler(0, 0, rotAngle);

        FunctionScript.PlaySAM(FireSound);
    }
}
