using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;

/// <summary>
/// Launcher projectile that, while its timer lasts, fires missiles at an interval and recycles them
/// through its own queue. Init caches the ProjectileManager transform as the missiles' parent.
/// ResetProjectile restarts RapidFireCo, which calls GetMissle until the timer runs out. Each
/// missile is reset toward this transform with a random offset and returns itself through
/// CollectMissle.
/// </summary>
public class Projectile9 : ProjectileBase
{
    private Queue<SubProjectile> misslesPool = new Queue<SubProjectile>();
    private Transform projectManager;

    public override void ResetProjectile()
    {
        base.ResetProjectile();

        StopAllCoroutines();
        StartCoroutine(RapidFireCo());
    }

    public override void Init(int _type, Player player)
    {
        base.Init(_type, player);

        projectManager = ProjectileManager.instance.transform;
    }

    IEnumerator RapidFireCo()
    {
        while (timer > 0)
        {
            // The interval shrinks by 0.05 s per projectileBoost level: 0 gives 0.3 s, 2 gives 0.2
            // s, and 6 gives zero.
            yield return new WaitForSeconds(0.3f - 0.05f * player.weaponLevels[9].projectileBoost);
            GetMissle();
        }
    }

    SubProjectile GetMissle()
    {
        SubProjectile missle = null;
        // The offset spread scales with width: a localScale.x of 3 gives offsets within plus or
        // minus 0.2 on each axis.
        var range = this.transform.localScale.x / 15;
        Vector3 offset = new Vector3(UnityEngine.Random.Range(-range, range), UnityEngine.Random.Range(-range, range), 0);
        if (misslesPool.Count > 0)
        {
            missle = misslesPool.Dequeue();
        }
        else
        {
            missle = Instantiate(ResourceManager.LoadFromResource<GameObject>(LoadedResourceType.Prefab,
                "Projectile9_Missle"), projectManager).GetComponent<SubProjectile>();
            // Init runs only for new missiles, so pooled ones keep the pierce, push and info they
            // were created with.
            missle.Init(player, pushForce, maxAtkNum, info);
        }
        missle.ResetProjectile(this.transform, offset);
        // Assigned on every launch, pointing back at this launcher's queue.
        missle.OnCollectAct = CollectMissle;

        return missle;
    }

    /// <summary>
    /// 子弹收集
    /// </summary>
    /// <param name="missle"></param>
    void CollectMissle(SubProjectile missle)
    {
        // Pooled missiles are inactive; SubProjectile.ResetProjectile turns them back on.
        missle.gameObject.SetActive_Check(false);
        misslesPool.Enqueue(missle);
    }
}
