using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each time it is reset from the pool, a coroutine collects it after one second, alongside the
/// base duration timer.
/// </summary>
public class Projectile12 : ProjectileBase
{
    public override void ResetProjectile()
    {
        base.ResetProjectile();

        StartCoroutine(CollectCounterCo());
    }

    private IEnumerator CollectCounterCo()
    {
        yield return new WaitForSeconds(1);
        Collect();
    }
}
