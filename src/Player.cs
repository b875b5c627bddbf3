/*
 * The player entity. On Start it places the edge colliders around the view, builds its stats from
 * the chosen role, equips the role's starting weapon, shows that role's sprite and starts a
 * once-a-second heal loop. Contact with moving enemies deals damage, reduced by defence and
 * followed by half a second of invulnerability. Gaining more experience than the current level
 * needs levels the player up and opens the weapon choice form. Revive restores full health and
 * damages every live enemy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Player : Entity
{
    [HideInInspector]
    public RoleInfo info;
    /// <summary>
    /// Filled together with equipedWeapon in EquipWeapon, so both dictionaries hold the same keys.
    /// </summary>
    public Dictionary<int,WeaponLevelInfo> weaponLevels = new Dictionary<int, WeaponLevelInfo>();
    public Dictionary<int, Weapon> equipedWeapon = new Dictionary<int, Weapon>();

    public PlayerCtrl playerCtrl;
    public Image fillImg;
    public float exp;
    /// <summary>
    /// Maps a passive type to the number of levels taken; fill-type passives are never stored here.
    /// </summary>
    public Dictionary<int, int> equipedPassive = new Dictionary<int, int>();
    public int Level;
    public Transform expCollector;
    /// <summary>
    /// The collector's starting x scale, kept so pick-range scaling always starts from it instead
    /// of compounding.
    /// </summary>
    private float collectorScale;
    public List<Transform> dragColliders = new List<Transform>();

    public int lootCoins;
    [HideInInspector]
    public int reviveTimes,boxLevelTimes;
    /// <summary>
    /// One renderer per role, chosen by index info.id - 1.
    /// </summary>
    public SpriteRenderer[] sRedneres;
    private bool isUnVulnerable;
    private Coroutine vulnerableCo;
    public override void TakeDamage(float damageTaken,float pushForce)
    {
        // While invulnerable or paused, a hit is ignored completely.
        if(isUnVulnerable || Singleton<GameManager>.Instance.isPause)
            return;
        // Flat defence is subtracted first. If the result is zero or less, for example 5 damage
        // against 8 defence, health doesn't change, but the sound, the hurt hint and
        // invulnerability still happen.
        damageTaken -= FunctionScript.GetDef();
        FunctionScript.PlaySAM(TSAMState.Hurt);
        base.TakeDamage(damageTaken,pushForce);
        Singleton<UImanager>.Instance.OpenUIForm(UIFormInfo.HurtHintform,new Color(1f, 0.25f, 0.25f,0.75f));
        if(health<=0f)
            Die();
        // Restarting the coroutine keeps the invulnerable window a full 0.5 s from the latest hit,
        // and stops an older coroutine from clearing the flag early.
        if (vulnerableCo != null)
            StopCoroutine(vulnerableCo);
        vulnerableCo = StartCoroutine(BecomeVulnerable());
        UpdateHealthBar();
    }

    private IEnumerator BecomeVulnerable()
    {
        isUnVulnerable = true;
        spriteRenderer.color = Color.yellow;
        yield return new WaitForSeconds(0.5f);
        spriteRenderer.color = Color.white;
        isUnVulnerable = false;
    }
    
    public static Player instance;
    
    private void Start()
    {
        SetDragColliders();
        collectorScale = expCollector.transform.localScale.x;
        SetPlayer();
        instance = this;
        Singleton<GameManager>.Instance.PauseGame(false,"角色初始化");
    }

    public void SetPlayer()
    {
        ResetEntity();
        // The chained assignment zeroes exp and the three integer counters.
        exp = lootCoins = reviveTimes = boxLevelTimes = 0;
        Level = 1;
        isUnVulnerable = false;
        info = DBase.AllRoles[Singleton<GameManager>.Instance.gd.baseInfo.currentUseChar];
        SetPlayerBaseAttri();
        UpdateCollectRange();
        if(DBase.allCharModifiers.ContainsKey(info.id))
            DBase.allCharModifiers[info.id].OnStartBattle(this);
        UpdateHealthBar();
        EquipWeapon(info.weaponID);
        //角色形象的分配
        for (int i = 0; i < sRedneres.Length; i++)
        {
            // Only the renderer at index info.id - 1 stays active and becomes spriteRenderer; for
            // example, role id 2 uses sRedneres[1]. If no index matches, spriteRenderer keeps its
            // previous value.
            if (info.id - 1 == i)
            {
                spriteRenderer = sRedneres[i];
                sRedneres[i].gameObject.SetActive(true);
            }
            else
            {
                sRedneres[i].gameObject.SetActive(false);
            }
        }
        // Init must run after spriteRenderer is chosen, because it reads that renderer's scale and
        // Animator.
        playerCtrl.Init();
        StartCoroutine(RecoverCo());
    }

    private IEnumerator RecoverCo()
    {
        var oneS = new WaitForSeconds(1f);
        while (gameObject.activeSelf)
        {
            // Each second adds GetRecoverNum() plus the role's HPRec, without a number popup.
            Heal(FunctionScript.GetRecoverNum() + info.HPRec,false);
            yield return oneS;
        }
    }
    
    private void SetPlayerBaseAttri()
    {
        //角色最基础的属性
        Singleton<GameManager>.Instance.gd.tData.modifer = new DataModifier();
        var modifier = Singleton<GameManager>.Instance.gd.tData.modifer;
        modifier.recover = info.HPRec;
        modifier.def = info.def;
        modifier.msRatio = (info.moveSpd / 100f);
        modifier.rangeRatio = (info.boostRange / 100f);
        modifier.projectileSpdRatio = info.projectileSpd / 100f;
        modifier.projectileDurRatio = info.projectileDuration / 100f;
        modifier.projectNum = info.projectileNum;
        modifier.cdrRatio = info.cdr / 100f;
        modifier.expRatio = info.boostExp / 100f;
        modifier.coinRatio = info.boostCoin / 100f;
        modifier.pickRangeRatio = info.pickRange / 100f;
        
        // Max health is base HP times 1 plus the max-health ratio, so 100 HP with ratio 0.2 gives
        // 120, and health starts full.
        health = maxHealth = (1 + FunctionScript.GetMaxHealthRatio()) * info.baseHP;
    }

    private void SetDragColliders()
    {
        // dragColliders needs four entries: right, left, top and bottom. They sit around world
        // origin, 3 units past the view vertically and a further 1.5 units horizontally.
        float vsize = Camera.main.orthographicSize + 3;
        float hsize = vsize / Screen.height * Screen.width + 1.5f;
        dragColliders[0].position = new Vector2(hsize, 0);
        dragColliders[1].position = new Vector2(-hsize, 0);
        dragColliders[2].position = new Vector2(0, vsize);
        dragColliders[3].position = new Vector2(0,-vsize);
    }
    private void OnDestroy()
    {
        StopAllCoroutines();
        instance = null;
    }

    public void UpdateMaxHealth()
    {
        // The gain is the new max minus the old. Only a rise heals, by that amount; for example, a
        // max going from 100 to 120 heals 20 with a popup.
        var healthGain = (1 + FunctionScript.GetMaxHealthRatio()) * info.baseHP - maxHealth;
        maxHealth = (1 + FunctionScript.GetMaxHealthRatio()) * info.baseHP;
        if (healthGain > 0)
            Heal(healthGain);
        UpdateHealthBar();
    }

    #region weapon
    
    public void LevelUpPassive(int index)
    {
        // Fill-type passives (isFill > 0) apply entry 0's bonus each time and never take a level.
        var passIfno = DBase.AllPassiveByType[index][0];
        if (passIfno.isFill > 0)
        {
            DBase.allFuncModifiers[passIfno.AttriType].Execute(new ModifierArgs(passIfno.proNum, true));
            return;
        }
        // The first pick applies entry 0 and records level 1. After that, level n applies entry n
        // and becomes n + 1, until n reaches the number of entries.
        if (!equipedPassive.ContainsKey(index))
        {
            equipedPassive.Add(index,1);
        }
        else
        {
            if (equipedPassive[index] >= DBase.AllPassiveByType[index].Count)
            {
                Debug.Log("满级了");
                return;
            }
            passIfno = DBase.AllPassiveByType[index][equipedPassive[index]];
            equipedPassive[index] += 1;
        }
        DBase.allFuncModifiers[passIfno.AttriType].Execute(new ModifierArgs(passIfno.proNum, true));
    }

    public void EquipWeapon(int index)
    {
        Weapon weapon = DBase.allWeaponFuncs[index];
        // Picking a weapon that is already equipped counts as levelling it up.
        if (equipedWeapon.ContainsKey(index))
        {
            LevelUpWeapon(index);
            return;
        }
        //新增武器 两个词典同步，还要加入一个状态词典
        equipedWeapon.Add(index, weapon);
        weaponLevels.Add(index, new WeaponLevelInfo());
        weapon.OnEquip(this);
    }

    //武器升级
    private void LevelUpWeapon(int index)
    {
        if (!equipedWeapon.ContainsKey(index))
            return;
        if (!DBase.AllWLevels.ContainsKey(index))
        {
            Debug.Log("NoUpgradeItem");
            return;
        }
        // The cap is the level of the last entry in this weapon's level list.
        if (equipedWeapon[index].level >= DBase.AllWLevels[index][DBase.AllWLevels[index].Count - 1].level)
        {
            Debug.Log("满级了");
            return;
        }
        equipedWeapon[index].LevelUp();
    }
    #endregion

    #region hp control

    public override void Die()
    {
        base.Die();
        Singleton<UImanager>.Instance.OpenUIForm(UIFormInfo.FailForm);
    }

    public void Heal(float healAmount,bool isShowNum = true)
    {
        // Health is clamped at max, but the popup shows the requested amount rather than what was
        // actually restored.
        health = Mathf.Clamp(health + healAmount,0,maxHealth);
        UpdateHealthBar();
        //播放治疗显示
        if (isShowNum)
        {
            FunctionScript.PlaySAM(TSAMState.Heal);
            Singleton<UImanager>.Instance.OpenUIForm(UIFormInfo.UIFloatingTextCtrl,new NumberAndPosArgs()
            {
                number = healAmount, pos = transform.position,
                para = true,
            });
        }
    }

    public void UpdateHealthBar()
    {
        fillImg.fillAmount = (health/ maxHealth);
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.GetComponent<Enemy>())
        {
            var monster = other.GetComponent<Enemy>();
            //暂时设定敌人移动状态为普通翻滚攻击状态
            if(monster.m_Enstat == EnemyStat.Move||monster.m_Enstat==EnemyStat.SpecialinLineMove)
                TakeDamage(monster.info.baseDMG,0);
        }
    }
    #endregion

    #region level up 

    public void LootExp(int value)
    {
        if(Singleton<GameManager>.Instance.isPause)
            return;
        exp += FunctionScript.GetEXP(value);
        FunctionScript.PlaySAM(TSAMState.Exp);
        // Levels up only when exp is strictly greater than the current level's need. One call
        // gains at most one level, because LevelUp resets exp to 0.
        if(exp>DBase.allCharLevels[Level].needEXP)
            LevelUp();
        //发送得到经验的消息监听
        EventManager.OnSendEvent(EventCode.OnGetEXP, null);
    }
    public void LevelUp()
    {
        //最大等级
        if(Level == DBase.allCharLevels.Count)
            return;
        FunctionScript.PlaySAM(TSAMState.LevelUP);
        Level += 1;
        if(DBase.allCharModifiers.ContainsKey(info.id))
            DBase.allCharModifiers[info.id].OnLevelUp(this);
        exp = 0;
        Singleton<UImanager>.Instance.OpenUIForm(UIFormInfo.WeaponChooseForm);
        //升级后的无敌
        if (vulnerableCo != null)
            StopCoroutine(vulnerableCo);
        // Levelling up grants the same 0.5 s invulnerability as being hit.
        vulnerableCo = StartCoroutine(BecomeVulnerable());
    }
    #endregion

    #region unique Ability

    public void Revive()
    {
        //角色复活效果角色在二阶段复活一次
        health = maxHealth;
        reviveTimes += 1;
        UpdateHealthBar();
        
        //杀戮所有屏幕内敌人 不受无敌状态影响
        var oldEons = new List<Enemy>(EnemySpawner.instance.liveEnemies);
        foreach (var eon in oldEons)
        {
            // Deals 10000 damage to every live enemy, not only those on screen.
            eon.TakeDamage(10000f, 0);
        }
        
        EventManager.OnSendEvent(EventCode.ShowVfx,new VfxArgs()
        {
            pos = transform.position, vfxName = VFXName.ReviveVFx
        });
    }
    public void OpenAnLootBox()
    {
        Singleton<UImanager>.Instance.OpenUIForm(UIFormInfo.LootBoxForm);
    }
    #endregion

    #region PickUp

    public void UpdateCollectRange()
    {
        // Scale is recomputed from the stored base, so repeated calls don't compound.
        expCollector.transform.localScale = FunctionScript.GetPickRange(collectorScale) * Vector3.one;
    }
    #endregion
}
