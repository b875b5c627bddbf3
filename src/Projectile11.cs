using System.Collections;
using System.Collections.Generic;
using Sirenix.Utilities;
using UnityEngine;

/// <summary>
/// Projectile that turns its sprite transform to face its move direction and drives several trail
/// renderers, which start emitting one frame after MoveAlong and stop on Collect.
/// </summary>
public class Projectile11 : ProjectileBase
{
    public Vector2 initDir;
    public TrailRenderer[] trails;
    public Transform sRender;

    public override void MoveAlong(Vector2 v)
    {
        base.MoveAlong(v);


        // Atan2 gives radians, converted to degrees: direction (0,1) gives 90.
        float angle = Mathf.Atan2(v.y, v.x) / Mathf.PI * 180;
        sRender.rotation = Quaternion.Euler(0, 0, angle);
        StartCoroutine(EmitCo());
    }

    IEnumerator EmitCo()
    {
        yield return null;
        trails.ForEach(x => x.emitting = true);
    }

    public override void Collect()
    {
        trails.ForEach(x => x.emitting = false);
        base.Collect();
    }
}
