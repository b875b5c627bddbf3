/*
 * After a base hit on an enemy, heals the player by 8 when health is below maximum.
 */
using UnityEngine;

public class Projectile15 : ProjectileBase
{
    protected override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other);

        if (isHit && player.maxHealth > player.health)
        {
            player.Heal(8, true);
        }
    }
}
