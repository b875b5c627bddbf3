using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pooled projectile behavior shared by the weapon projectiles. Init loads weapon info, pierce and
/// push once, and ResetProjectile runs on each reuse to clear hit state, refill the lifetime timer
/// and rescale. FixedUpdate, skipped while paused, homes in on a tracked enemy or moves along
/// moveV, counts down the timer and collects at zero; a negative projectile duration turns expiry
/// off. OnTriggerEnter2D damages each enemy once and collects when the pierce limit, maxAtkNum plus
/// the weapon's penetraBoost, is reached. Collect notifies onCollectAct, which the pool uses to
/// requeue, then deactivates the object.
/// </summary>
public class ProjectileBase : MonoBehaviour
{
    /// <summary>
    /// 收集事件
    /// </summary>
    public Action<ProjectileBase> onCollectAct;

    public int maxAtkNum = 1; //最大攻击数
    /// <summary>
    /// Enemies already damaged; cleared on reset, and by some subclasses periodically or on exit so
    /// repeat hits become possible.
    /// </summary>
    protected List<Enemy> collidedEnemyList = new List<Enemy>(); //已命中的

    /// <summary>
    /// Set by MoveTo; while non-null, FixedUpdate homes in on it instead of following moveV.
    /// </summary>
    private Enemy target; //追踪对象

    protected Vector2 moveV; //方向

    protected float timer; //子弹持续时间

    [HideInInspector] public WeaponInfo info; //武器基础信息

    public int currentAtkNum; //当前攻击数

    protected float pushForce; //攻击击退

    /// <summary>
    /// Invoked with this projectile on every unpaused FixedUpdate, before movement.
    /// </summary>
    public Action<ProjectileBase> updateAct;

    /// <summary>
    /// Scale captured at Init; ResetProjectile scales from it, so repeated resets never compound.
    /// </summary>
    [HideInInspector] public Vector3 oriScale;

    protected Player player;

    /// <summary>
    /// Whether the latest OnTriggerEnter2D damaged an enemy; subclasses read it after calling the
    /// base method.
    /// </summary>
    private protected bool isHit;
    private void FixedUpdate()
    {
        if (Singleton<GameManager>.Instance.isPause)
        {
            return;
        }

        updateAct?.Invoke(this);

        var speed = FunctionScript.GetProjSpd(info);
        if (target != null)
        {
            transform.position = Vector2.MoveTowards(transform.position, target.transform.position,
                speed * Time.fixedDeltaTime);
            // Drops the target when it dies or is within about 0.14 units (squared distance 0.02),
            // then carries on along moveV.
            if (target.m_Enstat == EnemyStat.Die || (Vector2.SqrMagnitude((target.transform.position - transform.position)) < 0.02f))
            {
                transform.Translate(moveV * speed * Time.fixedDeltaTime);

                target = null;
            }
        }
        else if (moveV != Vector2.zero)
        {
            transform.Translate(moveV * speed * Time.fixedDeltaTime);
        }

        var life = FunctionScript.GetProjDur(info);
        // A negative duration means the projectile never expires by time.
        if (life < 0)
        {
            return;
        }

        timer -= Time.fixedDeltaTime;
        // With a 2 s duration and a 0.02 s fixed step, collection happens after 100 steps.
        if (timer <= 0)
        {
            Collect();
        }
    }

    /// <summary>
    /// 根据类型初始化单位
    /// </summary>
    /// <param name="_type"></param>
    public virtual void Init(int _type, Player player)
    {
        // An unknown weapon type returns without setting any field.
        if (!DBase.AllWeapons.ContainsKey(_type))
        {
            return;
        }

        info = DBase.AllWeapons[_type];
        maxAtkNum = info.BasePuncture;
        pushForce = info.BasePushForce;
        oriScale = this.transform.localScale;
        this.player = player;
    }

    /// <summary>
    /// 子弹收集
    /// </summary>
    public virtual void Collect()
    {
        // Clearing the target stops homing when the projectile is reused.
        target = null;
        onCollectAct?.Invoke(this);
        gameObject.SetActive_Check(false);
    }

    public void MoveTo(Enemy en)
    {
        target = en;
    }

    public virtual void MoveAlong(Vector2 v)
    {
        // The length of moveV multiplies the speed in FixedUpdate, so flySpdBoost acts as a speed
        // factor on top of GetProjSpd.
        moveV = v.normalized * (1 + player.weaponLevels[info.id].flySpdBoost / 100);
    }

    /// <summary>
    /// 每次从池子取出清空数据
    /// </summary>
    public virtual void ResetProjectile()
    {
        // Called each time the projectile leaves the pool, after it is activated.
        currentAtkNum = 0;
        timer = FunctionScript.GetProjDur(info);
        collidedEnemyList.Clear();

        transform.localScale = oriScale * FunctionScript.GetRangeRatio(info.id);
    }

    protected virtual void OnTriggerEnter2D(Collider2D other)
    {
        // Reset on every trigger so it reflects only this contact.
        isHit = false;
        if (!other.GetComponent<Enemy>())
        {
            return;
        }

        // Already at the pierce limit: collect instead of dealing damage.
        if (ProjectileCollectCheck())
        {
            return;
        }

        var enemy = other.GetComponent<Enemy>();
        if (collidedEnemyList.Contains(enemy))
        {
            return;
        }

        collidedEnemyList.Add(enemy);
        isHit = true;
        enemy.TakeDamage(FunctionScript.GetDmg(info), pushForce);

        currentAtkNum++;
        // Collects right after the hit that reaches the limit; maxAtkNum 1 with no boost collects
        // on the first hit.
        ProjectileCollectCheck();
    }

    /// <summary>
    /// 穿透收集检查
    /// </summary>
    /// <returns></returns>
    private bool ProjectileCollectCheck()
    {
        // Zero or negative maxAtkNum means unlimited pierce.
        if (maxAtkNum <= 0)
        {
            //没有最大命中限制
            return false;
        }

        if (currentAtkNum >= maxAtkNum + player.weaponLevels[info.id].penetraBoost)
        {
            Collect();
            return true;
        }

        return false;
    }
}
