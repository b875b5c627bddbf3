using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A lingering damage area. An enemy inside the trigger is damaged once, and ResetCo clears the hit
/// list every GetCDR(info) seconds so enemies still inside are damaged again each cycle.
/// ResetProjectile restarts that loop on each reuse from the pool. Collect ends the loop, stops the
/// particle system and calls the base Collect one second later.
/// </summary>
public class Projectile10 : ProjectileBase
{
    /// <summary>
    /// Handle of the running ResetCo loop; null means collection has already begun.
    /// </summary>
    private Coroutine refreshDmgCoroutine;
    public ParticleSystem par;

    public override void Collect()
    {
        // Collected once: FixedUpdate keeps calling this while the particles fade, and the hit
        // list is no longer cleared, so the area stops hurting what it already hit.
        if (refreshDmgCoroutine == null) return;
        StopCoroutine(refreshDmgCoroutine);
        refreshDmgCoroutine = null;
        StartCoroutine(CollectCo());
    }

    public override void ResetProjectile()
    {
        base.ResetProjectile();

        // Stopping the previous loop keeps a single clearing loop per reuse.
        if (refreshDmgCoroutine != null)
        {
            StopCoroutine(refreshDmgCoroutine);
        }

        refreshDmgCoroutine = StartCoroutine(ResetCo());
    }

    IEnumerator ResetCo()
    {
        while (true)
        {
            // With a GetCDR of 0.5, an enemy staying inside is damaged at most twice per second.
            yield return new WaitForSeconds(FunctionScript.GetCDR(info));
            collidedEnemyList.Clear();
        }
    }

    IEnumerator CollectCo()
    {
        par.Stop();
        yield return new WaitForSeconds(1);
        base.Collect();
    }

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other);
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if (!other.GetComponent<Enemy>())
        {
            return;
        }

        Debug.Log("VAR");
        var enemy = other.GetComponent<Enemy>();
        if (collidedEnemyList.Contains(enemy))
        {
            // Already hit this cycle; it waits for ResetCo to clear the list.
            return;
        }

        collidedEnemyList.Add(enemy);
        enemy.TakeDamage(FunctionScript.GetDmg(info), pushForce);

        // Hits are counted here, but the pierce limit is only checked by the base
        // OnTriggerEnter2D.
        currentAtkNum++;
    }
}
