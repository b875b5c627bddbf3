/*
 * Pooled enemy driven by shared state objects: Init binds a monster row and the player,
 * ResetEntity recomputes health and enters Move, and FixedUpdate hands each physics step to the
 * current state. A hit shows a number, plays a sound, flashes white, then either knocks the enemy
 * back or starts death. The child AnimatorCallBack is bound to Die, which hides the object and
 * reports it to the spawner. Init must run before ResetEntity, because health scaling reads the
 * player.
 */
using System;
using System.Collections;
using UnityEngine;

public class Enemy : Entity
{
    public Rigidbody2D rb;
    public string stateName;
    
    private Player player;
    private float spriteScale;
    private MaterialPropertyBlock props;
    
    private static readonly int TintCol = Shader.PropertyToID("_TintCol");
    private float forceModifier = 100f;
    public Collider2D m_Collider;
    [HideInInspector]public Animator moveAnimator;
    public Animator m_Animator;
    public MonsterInfo info;
    public float freezeTimer;
    EnemyStatBase currentStat;
    AnimatorCallBack callBack;
    [HideInInspector]public EnemyStat m_Enstat;
    Coroutine flashWhiteCoroutine;
    

    public void Init(int _type,Player player)
    {
        this.player = player;
        //赋值怪物类型
        info = DBase.AllMonsters[_type];
        
        MoveSpd= info.baseSpeed;
        moveAnimator = GetComponentInChildren<Animator>(true);
        //在子物体里的AnimatorCallBack 绑定方法
        callBack = GetComponentInChildren<AnimatorCallBack>();
        // Death finishes through this callback, not directly from TakeDamage.
        callBack.callBackAct = Die;
        spriteScale = spriteRenderer.transform.localScale.x;
        // Random.Range with ints excludes the max, so the order is 0 to 49; this spreads
        // overlapping enemies.
        spriteRenderer.sortingOrder = UnityEngine.Random.Range(0,50);
        // Higher repel means less knockback. Example: baseRepel 30 gives a modifier of 70.
        forceModifier = 100 - (float)(info.baseRepel);
    }

    public override void ResetEntity()
    {
        base.ResetEntity();
        // Example: baseHP 10, isLevelHP 1, player level 3 gives 10 × (1 + 2) = 30.
        health = maxHealth = info.baseHP *(1+info.isLevelHP *(player.Level-1));
        m_Collider.enabled = true;
        ChangeStat(EnemyStat.Move);
    }

    private void FixedUpdate()
    {
        // During pause only the Move state is skipped; other states keep updating. currentStat
        // must already be set by ResetEntity, or this dereference fails.
        if ((currentStat.StatName != EnemyStat.Move ||
           !Singleton<GameManager>.Instance.isPause) )
        {
            currentStat.OnUpdate(this, player);
        }
        
    }
    public virtual void ChangeStat(EnemyStat stat,object data = null)
    {
        m_Enstat = stat;
        if (currentStat != null)
        {
            currentStat.OnExit(this);
        }
        // State objects come from one static dictionary, so every enemy shares them and each call
        // passes the enemy in.
        currentStat = EnemySpawner.enemyStatDic[stat];
        currentStat.OnEnter(this, player,data);
        stateName = currentStat.StatName.ToString();
    }

    public void Facing(float f)
    {
        if(f==0)
        {
            return;
        }
        // Positive f makes the x scale negative. Mathf.Sign(0) returns 1, so the zero guard above
        // keeps the current facing.
        spriteRenderer.transform.localScale = spriteRenderer.transform.localScale.WithV3(x:-Mathf.Sign(f)*spriteScale);
    }

    public override void TakeDamage(float damageTaken , float pushForce)
    {
        if (Singleton<GameManager>.Instance.isPause)
        {
            return;
        }
        base.TakeDamage(damageTaken , pushForce);
        
        Singleton<UImanager>.Instance.OpenUIForm(UIFormInfo.UIFloatingTextCtrl,new NumberAndPosArgs()
        {
            number = damageTaken,
            pos = transform.position
        });
        FunctionScript.PlaySAM(10);
        
        FlashWhite();
        
        // Knockback uses the hit's pushForce only while the enemy survives; death applies its own
        // push.
        if (health <= 0)
        {
            StartDieAnim();
        }
        else
        {
            BeingPushed(pushForce);
        }
    }
    
    /// <summary>
    /// 开始死亡动画
    /// </summary>
    protected void StartDieAnim()
    {
        // Guards against several killing hits, so the state change and loot happen once per death.
        if(m_Enstat == EnemyStat.Die) { return; }
        ChangeStat(EnemyStat.Die);
        BeingPushed(0.4f);
        //掉落奖励
        if (info.isElite == 1)
        {
            DropManager.instance.SpawnLootBox(transform.position); 
        }
        else if (info.EXP > 0)
        {
            // Random.value is in [0, 1]. Example: a rate of 0.3 drops EXP on about 30% of kills.
            if (UnityEngine.Random.value < DBase.SValue.expDropRate)
                {
                    DropManager.instance.SpawnEXPDrop(info.EXP, transform.position);
                }
        }
    }
    /// <summary>
    /// 闪烁
    /// </summary>
    public void FlashWhite()
    {
        // Restarting keeps an earlier flash from resetting the tint partway through a new one.
        if (flashWhiteCoroutine != null)
        {
            StopCoroutine(flashWhiteCoroutine);
        }
        flashWhiteCoroutine = StartCoroutine(FlashWhiteCo());
    }

    private IEnumerator FlashWhiteCo()
    {
        if (props == null)
        {
            props= new MaterialPropertyBlock();
        }
        // Reading the block first keeps its other properties; a property block leaves the shared
        // material unchanged.
        spriteRenderer.GetPropertyBlock(props);
        props.SetColor(TintCol,Color.white);
        spriteRenderer.SetPropertyBlock(props);
        
        yield return new WaitForSeconds(0.2f);
        
        props.SetColor(TintCol,Color.black);
        spriteRenderer.SetPropertyBlock(props);
    }

    public override void Die()
    {
        base.Die();
        // Applies a full push before the object is hidden and handed to the spawner.
        BeingPushed(1f);
        gameObject.SetActive_Check(false);
        EnemySpawner.instance.EnemyDie(this);
    }
    /// <summary>
    /// 怪物受力
    /// </summary>
    /// <param name="pushForce"></param>
    void BeingPushed( float pushForce = 1f)
    {
        // The offset is not normalized, so the force grows with distance. Example: distance 2,
        // modifier 70, push 1 gives 140.
        Vector2 moveDirection = (this.transform.position - player.transform.position)* forceModifier * pushForce;
        rb.AddForce(moveDirection);
    }

    public void Freeze(float value)
    {
        //死的话不冻结
        if(m_Enstat==EnemyStat.Die) { return; }
        // value is passed as the state's enter data.
        ChangeStat(EnemyStat.Freeze,value);
    }

    /// <summary>
    /// 小怪重新定位
    /// </summary>
    public void RePos()
    {
        Vector2 pos = EnemySpawner.instance.GetSpawnPos_Free();
        this.transform.position = pos;
    }
    /// <summary>
    /// 冻结怪物动画
    /// </summary>
    /// <param name="isPause"></param>
    public void PauseAnimator(bool isPause)
    {
        // moveAnimator was found in Init, with inactive children included.
        moveAnimator.speed = isPause ? 0 : 1;
    }
}
