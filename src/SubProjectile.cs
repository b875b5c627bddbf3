using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// A missile fired and pooled by Projectile9. Init, called when it is created, stores the player,
/// push force, pierce limit and weapon info. ResetProjectile reactivates it, kills running tweens
/// and starts a Bezier move from the player toward the given transform, with Collect passed as a
/// callback. Each enemy touch deals damage with no per-enemy list, and reaching maxAtkNum plus
/// weapon 9's penetraBoost collects it.
/// </summary>
public class SubProjectile : MonoBehaviour
{
    public int maxAtkNum = 1; //最大攻击数
    private float pushForce; //攻击击退
    public int currentAtkNum;

    public Collider2D m_collider;
    private Player player;

    public System.Action<SubProjectile> OnCollectAct;
    public TrailRenderer trail;

    private WeaponInfo info;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.GetComponent<Enemy>())
        {
            // Checking first makes a missile already at its limit collect instead of dealing
            // damage.
            if (ProjectileCollectCheck())
            {
                return;
            }

            other.GetComponent<Enemy>().TakeDamage(FunctionScript.GetDmg(info), pushForce);

            currentAtkNum++;
            ProjectileCollectCheck();
        }
    }

    public virtual void ResetProjectile(Transform targetTrans, Vector2 offset)
    {
        // The collider stays off during launch until OpenColliderCo turns it back on.
        m_collider.enabled = false;
        currentAtkNum = 0;
        gameObject.SetActive(true);
        // Kills tweens left over from a previous flight before starting a new one.
        transform.DOKill();
        // A coin flip chooses between two ranges for the curve argument, giving values that are
        // all positive or mostly negative.
        transform.TransformMoveByBezier(player.transform.position,
            UnityEngine.Random.value > 0.5 ? UnityEngine.Random.Range(0.7f, 0.2f) : UnityEngine.Random.Range(-0.7f, 0.2f),
            targetTrans, 0.5f, true, Collect, offset);

        // Stops an OpenColliderCo left over from an earlier flight.
        StopAllCoroutines();
        StartCoroutine(OpenColliderCo());
    }

    IEnumerator OpenColliderCo()
    {
        yield return null;
        trail.emitting = true;
        // The collider comes on 0.4 s after the trail starts.
        yield return new WaitForSeconds(0.4f);
        m_collider.enabled = true;
    }

    /// <summary>
    /// 穿透收集检查
    /// </summary>
    /// <returns></returns>
    private bool ProjectileCollectCheck()
    {
        if (maxAtkNum <= 0)
        {
            //没有最大命中限制
            return false;
        }

        // Uses weapon 9's penetraBoost whatever the info is: maxAtkNum 1 with a boost of 2 allows
        // three hits.
        if (currentAtkNum >= maxAtkNum+player.weaponLevels[9].penetraBoost)
        {
            Collect();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Does not deactivate itself; the owner's callback does, and Projectile9 deactivates and
    /// requeues it.
    /// </summary>
    void Collect()
    {
        trail.emitting = false;
        OnCollectAct?.Invoke(this);
    }

    /// <summary>
    /// Projectile9 calls this only when a missile is created, so the values are not refreshed on
    /// reuse.
    /// </summary>
    public void Init(Player p, float push, int maxAtk,WeaponInfo info)
    {
        this.maxAtkNum = maxAtk;
        player = p;
        pushForce = push;
        this.info = info;
    }
}
