/*
 * Trigger zone that clears what enters it: elite enemies move to a free spawn spot, other enemies
 * are hidden and returned to the spawner, and projectiles are collected.
 */
using UnityEngine;

/// <summary>
/// 丢弃Collider
/// </summary>
public class DragCollider : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        // Enemy2002 derives from Enemy, so this check must come first; returning here also skips
        // the projectile check.
        if (other.GetComponent<Enemy2002>())
        {
            return;
        }
        if (other.GetComponent<Enemy>())
        {
            Enemy enemy = other.GetComponent<Enemy>();
            if (enemy.info.isElite == 1)
            {
                enemy.RePos();
            }
            else
            {
                enemy.gameObject.SetActive_Check(false);
                EnemySpawner.instance.CollectEnemy(enemy);
            }
        }
        if (other.GetComponent<ProjectileBase>())
        {
            other.GetComponent<ProjectileBase>().Collect();
        }
    }
}
