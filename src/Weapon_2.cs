/*
 * Sends each shot toward the enemy that GetClosestEnemy returns for that shot's index, launching
 * it along the player-to-enemy direction.
 */
using UnityEngine;

public class Weapon_2 : Weapon
{
    public override int type => 2;

    protected override void Fire(int currentNumber, object obj)
    {
        base.Fire(currentNumber);

        Enemy closestEnemy = EnemySpawner.instance.GetClosestEnemy(currentNumber);
        // If no enemy is returned, the shot is skipped and no sound is flagged.
        if (closestEnemy == null) return;

        ProjectileBase pro = ProjectileManager.instance.GetProjectile(type);
        pro.MoveTo(closestEnemy);
        pro.MoveAlong(closestEnemy.transform.position - player.transform.position);

        isSound = true;
    }
}
