/*
 * Freezes each enemy it touches for BaseValue[0] plus weapon 13's valueBoost, with no base damage
 * or hit counting.
 */
using UnityEngine;

public class Projectile13 : ProjectileBase
{
    protected override void OnTriggerEnter2D(Collider2D other)
    {
        if (other.GetComponent<Enemy>())
        {
            other.GetComponent<Enemy>().Freeze(info.BaseValue[0] + player.weaponLevels[13].valueBoost);
        }
    }
}
