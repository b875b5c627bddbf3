/*
 * Single-trail version of the facing projectile: MoveAlong rotates sRender toward the direction
 * and starts the trail one frame later, and Collect turns the trail off before base collection.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class Projectile3 : ProjectileBase
{
    public Transform sRender;
    public TrailRenderer trail;

    public override void MoveAlong(Vector2 v)
    {
        base.MoveAlong(v);


        // Radians to degrees: a direction of (1,1) gives 45.
        float angle = Mathf.Atan2(v.y, v.x) / Mathf.PI * 180;

        sRender.rotation = Quaternion.Euler(0, 0, angle);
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
