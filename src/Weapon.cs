/*
 * Base for the player's weapons. OnEquip binds the owner, loads static data by type and starts
 * FireCo on the game manager, and FireCo repeats volleys until the game leaves the Battle state.
 * Subclasses override Fire, and some also override FireCo. LevelUp adds per-level bonuses into the
 * player's per-type weapon stats.
 */
using System.Collections;
using UnityEngine;

public abstract class Weapon
{
    [HideInInspector]
    public WeaponInfo info; //武器的静态数据

    public float areaBoost; //范围增幅
    
    /// <summary>
    /// Sound ID derived from the type; e.g. type 2 plays sound 16.
    /// </summary>
    public virtual int FireSound => type + 14;
    public int level; //等级
    protected Player player; //拥有者
    protected Enemy en;

    protected bool isSound;

    protected virtual float projectileBetween => 0.1f; //子弹之间发射的间隔
    public virtual int type => 1;

    public virtual void OnEquip(Player player)
    {
        this.player = player;
        level = 1;
        info = DBase.AllWeapons[type];
        fireCoroutine = GameManager.Instance.StartExternalCoroutine(FireCo());
    }

    //开火协程 每个武器可能稍微有区别
    protected virtual IEnumerator FireCo()
    {
        while (GameManager.Instance.gameStat == GameStat.Battle)
        {
            // Pause is checked only between volleys, so a volley already under way finishes.
            while (GameManager.Instance.isPause)
            {
                yield return null;
            }

            // The projectile count is re-read on each iteration, so a change mid-volley alters the
            // volley's length.
            for (int currentNumber = 0; currentNumber < FunctionScript.GetProjNum(info, player); currentNumber++)
            {
                yield return new WaitForSeconds(projectileBetween);
                Fire(currentNumber);
            }

            // isSound is set by subclass Fire calls, so the sound plays at most once per volley.
            if (isSound)
            {
                FunctionScript.PlaySAM(FireSound);
                isSound = false;
            }

            yield return new WaitForSeconds(FunctionScript.GetCDR(info));
        }
    }

    //子类实现
    protected virtual void Fire(int currentNumber, object obj = null)
    {
    }

    //更新功能
    public virtual void LevelUp()
    {
        level++;
        // Reaching level 2 reads index 0, so the table's first entry is the first upgrade.
        WeaponLevelInfo levelInfo = DBase.AllWLevels[type][level - 2];

        player.weaponLevels[type].projectileBoost += levelInfo.projectileBoost;
        player.weaponLevels[type].areaBoost += levelInfo.areaBoost;
        player.weaponLevels[type].valueBoost += levelInfo.valueBoost;
        player.weaponLevels[type].CDReduction += levelInfo.CDReduction;
        player.weaponLevels[type].penetraBoost += levelInfo.penetraBoost;
        player.weaponLevels[type].flySpdBoost += levelInfo.flySpdBoost;
        player.weaponLevels[type].durationBoost += levelInfo.durationBoost;
    }

    private Coroutine fireCoroutine;
    
    /// <summary>
    ///     销毁协程
    /// </summary>
    public void StopAllCo()
    {
        // fireCoroutine is assigned only in OnEquip, so OnEquip must have run before this call.
        GameManager.Instance.StopCoroutine(fireCoroutine);
    }
}
