/*
 * Removes an enemy from the hit list when it leaves the trigger, so the base logic can damage it
 * again if it re-enters.
 */
using System.Collections.Generic;
using UnityEngine;

public class Projectile6 : ProjectileBase
{
    private void OnTriggerExit2D(Collider2D other)
    {
        if (!other.GetComponent<Enemy>())
        {
            return;
        }

        var enemy = other.GetComponent<Enemy>();
        if (collidedEnemyList.Contains(enemy))
        {
            collidedEnemyList.Remove(enemy);
        }
    }
}
