using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A base projectile whose trail switches off on Collect and back on one frame after each reset,
/// which is after GetProjectile has moved it to the player.
/// </summary>
public class Projectile_HideTrail : ProjectileBase
{
    public TrailRenderer trail;

    /// <summary>
    /// 每次从池子取出清空数据
    /// </summary>
    public override void ResetProjectile()
    {
        base.ResetProjectile();
        StartCoroutine(EmitCo());
    }

    IEnumerator EmitCo()
    {
        yield return null;
        trail.emitting = true;
    }

    public override void Collect()
    {
        trail.emitting = false;
        base.Collect();
    }
}
