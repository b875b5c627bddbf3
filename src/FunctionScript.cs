/*
 * Gathers shared game helpers: resource cleanup, time formatting, weighted random picks, offline
 * time and sound playback. It also builds the three level-up choices from the player's weapons and
 * passives. The stat getters each start from a base value, add the per-weapon level boost where
 * there is one, and apply the sum of two modifier sets. Those sets are read from GameManager on
 * every call, so current values are always used.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public static class FunctionScript
{
    /// <summary>
    /// The two modifier sets that every stat getter adds together.
    /// </summary>
    private static DataModifier tModi => Singleton<GameManager>.Instance.gd.tData.modifer;
    private static DataModifier sModi => Singleton<GameManager>.Instance.gd.modifier;
    public static void Unload(bool ClearCountSystem = true)
    {
        // Clears the sound buffer, unloads unused assets, then forces a garbage collection.
        Singleton<Sound>.Instance.ClearBuffer();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
    /// <summary>
    /// 1 h 5 min 7 s gives "01:05:07", or "01时05分07秒" with Chinese units. Under an hour the hour
    /// part is omitted, giving "05:07".
    /// </summary>
    public static string PrintTime(System.TimeSpan origin, bool shownSec = true, bool isChineseChar = false)
    {
        string originStr = "";
        if (origin.Days * 24 + origin.Hours > 0)
        {
            // Whole days count as hours, so 25 hours prints 25.
            originStr += string.Format("{0}{1}{2}", origin.Days * 24 + origin.Hours < 10 ? "0" : "", origin.Days * 24 + origin.Hours, isChineseChar ? "时" : ":");
        }
        originStr += string.Format("{0}{1}{2}", origin.Minutes < 10 ? "0" : "", origin.Minutes, isChineseChar ? "分" : "");
        if(shownSec)
            originStr += string.Format("{0}{1}{2}{3}", isChineseChar ? "" : ":",origin.Seconds < 10 ? "0" : "", origin.Seconds, isChineseChar ? "秒" : "");
        return originStr;
    }
    /// <summary>
    /// keys and weight are paired by index. A repeated key makes Dictionary.Add throw, and a weight
    /// list shorter than keys throws IndexOutOfRange.
    /// </summary>
    public static int PickItemByWeight(List<int> keys, List<int> weight)
    {
        var dic = new Dictionary<int, int>();
        for (int i = 0; i < keys.Count; i++)
        {
            dic.Add(keys[i], weight[i]);
        }
        return PickItemByWeight(dic);
    }
    /// <summary>
    /// Null or empty input returns 0. Weights {1:2, 2:3} give a total of 5; a roll of 3.5 fails
    /// 2&gt;=3.5, then 5&gt;=3.5 returns key 2.
    /// </summary>
    public static int PickItemByWeight(Dictionary<int, int> possibleItems)
    {
        if(possibleItems == null || possibleItems.Count == 0)
        {
            return 0;
        }
        float totalWeight = 0;
        foreach (var item in possibleItems)
        {
            totalWeight += item.Value;
        }
        // Picks a random point in the total weight; the loop below returns the first item whose
        // cumulative weight reaches it.
        float randomNum = Random.Range(0, totalWeight);
        float currentSum = 0;
        foreach (var item in possibleItems)
        {
            if (currentSum + item.Value >= randomNum)
            {
                return item.Key;
            }

            currentSum += item.Value;
        }
        return 0;
    }

    public static int PickItemByWeight(Dictionary<int, float> possibleItems)
    {
        if (possibleItems == null || possibleItems.Count == 0)
        {
            return 0;
        }
        float totalWeight = 0;
        foreach (var item in possibleItems)
        {
            totalWeight += item.Value;
        }
        float randomNum = Random.Range(0, totalWeight);
        float currentSum = 0;
        foreach (var item in possibleItems)
        {
            if (currentSum + item.Value >= randomNum)
            {
                return item.Key;
            }

            currentSum += item.Value;
        }
        return 0;
    }

    /// <summary>获得离线时间</summary>
    public static int GetOfflineTimeToInt(TimeType type = TimeType.Second)
    {
        System.DateTime now = GetCurrentTime();
        System.DateTime lastTime = PlayerPrefsManager.GetLastTime();
        MonoBehaviour.print("上一次在线时间" + lastTime.ToString());
        // Counts from the last saved online time to now in local time. The chosen unit is
        // truncated toward zero, and any other TimeType falls back to minutes.
        System.TimeSpan timeSpan = now.Subtract(lastTime);
        switch (type)
        {
            case TimeType.Hour:
                return (int)timeSpan.TotalHours;
            case TimeType.Minute:
                return (int)timeSpan.TotalMinutes;
            case TimeType.Second:
                return (int)timeSpan.TotalSeconds;
            default:
                return (int)timeSpan.TotalMinutes;
        }
    }
    
    /// <summary>
    /// 获取当前时间
    /// </summary>
    public static System.DateTime GetCurrentTime()
    {
        return System.DateTime.Now;
    }

    public static List<WeaponChooseArgs> GetWeaponChooseItems(int count = 3, bool hasNewItem = true)
    {
        // Three slots are filled, one per pass, from three pools built by GetWeaponChooseList.
        List<WeaponChooseArgs> finalList = new List<WeaponChooseArgs>(3);
        List<WeaponChooseArgs> emptyList = new List<WeaponChooseArgs>();//道具池
        List<WeaponChooseArgs> upgradeList = new List<WeaponChooseArgs>();//升级池
        List<WeaponChooseArgs> fillList = new List<WeaponChooseArgs>();//填充
        GetWeaponChooseList(upgradeList, emptyList, fillList);//获取武器状态池
        for (int i = 0; i < 3; i++)
        {
            // New items (emptyList) get their own draw: while upgrades also exist, the roll
            // against GetUpgradeItemRatio decides between the pools.
            if (emptyList.Count > 0 & hasNewItem)//为了道具的概率把道具池子隔离开
            {
                if (upgradeList.Count <= 0)
                {
                    PickItemFromWeaponChooseList(emptyList, finalList);
                    continue;
                }
                PickItemFromWeaponChooseList(Random.value < GetUpgradeItemRatio(i) ? upgradeList : emptyList, finalList);
            }
            else if (upgradeList.Count > 0)
            {
                PickItemFromWeaponChooseList(upgradeList, finalList);
            }
            else
            {
                // Fill entries are not removed when picked, so a slot falling back to them can
                // repeat an earlier one.
                finalList.Add(fillList.GetRandom());
            }
        }
        return finalList;
    }
    /// <summary>
    /// Removing the picked entry keeps a weapon or passive from appearing twice in one offer.
    /// </summary>
    static void PickItemFromWeaponChooseList(List<WeaponChooseArgs> theList, List<WeaponChooseArgs> finalList)
    {
        var picked = theList.GetRandom();
        finalList.Add(picked);
        theList.Remove(picked);
    }
    static float GetUpgradeItemRatio(int index)
    {
        // The chance of the upgrade pool is (1 - p0^level) / (index + p1). If p0 = 0.5, p1 = 2 and
        // level = 1, slot 0 gets 0.5 / 2 = 0.25.
        return (1 - Mathf.Pow(DBase.SValue.levelUpPara[0], Player.instance.Level)) / (index + DBase.SValue.levelUpPara[1]);
    }
    static void GetWeaponChooseList(List<WeaponChooseArgs> upgradeList, List<WeaponChooseArgs> emptyList, List<WeaponChooseArgs> fillList)
    {
        var p = Player.instance;
        List<int> weaponNeedWeapons = new List<int>();
        // Collects the base weapons that an owned weapon needs; those bases are left out of both
        // pools below.
        foreach (int key in p.equipedWeapon.Keys)
        {
            if (DBase.AllWeapons.ContainsKey(key))
            {
                var weaponInfo = DBase.AllWeapons[key];
                if (weaponInfo.needWeapon > 0)
                {
                    weaponNeedWeapons.Add(weaponInfo.needWeapon);
                }
            }
        }

        foreach (int key in DBase.AllWeapons.Keys)
        {
            if (!weaponNeedWeapons.Contains(key))
            {
                if (p.equipedWeapon.ContainsKey(key))
                {
                    // An owned weapon goes to the upgrade pool only while its level is below the
                    // last entry in its level list.
                    if (DBase.AllWLevels.ContainsKey(key) && p.equipedWeapon[key].level < DBase.AllWLevels[key][DBase.AllWLevels[key].Count - 1].level)
                    {
                        upgradeList.Add(new WeaponChooseArgs(key, true));
                    }
                }
                else
                {
                    // A weapon with a base needs that weapon at its last listed level plus the
                    // matching passive; once those hold, it is added here once, as it takes its
                    // base's slot. Any other weapon is added if a weapon slot is free.
                    if (DBase.AllWeapons[key].needWeapon > 0)    //需要基础武器的武器 需要拥有前置武器 并且前置武器满级
                    {
                        if (!p.equipedWeapon.ContainsKey(DBase.AllWeapons[key].needWeapon)
                            || !p.equipedPassive.ContainsKey(DBase.AllWeapons[key].needPassive) || p.equipedWeapon[DBase.AllWeapons[key].needWeapon].level < DBase.AllWLevels[DBase.AllWeapons[key].needWeapon][DBase.AllWLevels[DBase.AllWeapons[key].needWeapon].Count - 1].level)


                        {
                            continue;
                        }
                        emptyList.Add(new WeaponChooseArgs(key, true));
                    }
                    else if (p.equipedWeapon.Count < DBase.SValue.maxWeapons)  //小于上限 可以抽到
                    {
                        emptyList.Add(new WeaponChooseArgs(key, true));
                    }
                }
            }
        }
        // Passives are keyed by type, and their level count is the length of that type's list.
        // Fill passives always go to the fill pool, owned ones under their max go to upgrades, and
        // new ones go only while a passive slot is free.
        foreach (int key in DBase.AllPassiveByType.Keys)
        {
            //如果是填充型被动
            if (DBase.AllPassiveByType[key][0].isFill > 0)
            {
                fillList.Add(new WeaponChooseArgs(key, false));
            }
            //玩家已经拥有被动  不是最大等级 添加到升级池
            else if (p.equipedPassive.ContainsKey(key))
            {
                if (p.equipedPassive[key] < DBase.AllPassiveByType[key].Count)
                {
                    upgradeList.Add(new WeaponChooseArgs(key, false));
                }
            }
            //玩家没有被动 背包有空格 添加道具池
            else if (p.equipedPassive.Count < DBase.SValue.maxPassive)
            {
                emptyList.Add(new WeaponChooseArgs(key, false));
            }
        }
    }
    /// <summary>
    /// Type 1 plays as background music and type 2 is queued as a sound; other types and unknown
    /// ids do nothing.
    /// </summary>
    public static void PlaySAM(int id)
    {
        if(DBase.allSAMName.ContainsKey(id))
        {
            switch (DBase.allSAMName[id].type)
            {
                case 1:
                    Singleton<Sound>.Instance.PlayBgMusic(DBase.allSAMName[id].name);
                    break;
                case 2:
                    Singleton<Sound>.Instance.AddToSoundToPlay(DBase.allSAMName[id].name);
                    break;
            }
        }
    }
    public static int GetProjNum(WeaponInfo info, Player p)
    {
        return info.BaseShotNum + p.weaponLevels[info.id].projectileBoost + tModi.projectNum + sModi.projectNum;
    }
    public static float GetDmg(WeaponInfo info)
    {
        float[] damageRange = new float[2];
        for (int i = 0; i < 2; i++)
        {
            // BaseValue[0] and [1] bound the roll. Both get the level's valueBoost and are scaled
            // by 1 plus both damage ratios before a value is drawn between them.
            damageRange[i] = (info.BaseValue[i] + Player.instance.weaponLevels[info.id].valueBoost) * (1f +tModi.dmgRatio + sModi.dmgRatio);
        }
        return Random.Range(damageRange[0], damageRange[1]);
    }
    public static int GetCoin(int value)
    {
        // Rounds to the nearest int after scaling: 10 coins with ratios 0.1 and 0.15 give 12.5,
        // and Mathf.RoundToInt returns 12.
        return Mathf.RoundToInt(value * (1f +  tModi.coinRatio + sModi.coinRatio));
    }
    public static float GetRecoverNum()
    {
        return (tModi.recover + sModi.recover);
    }
    public static float GetMaxHealthRatio()
    {
        return (tModi.maxHPRatio + sModi.maxHPRatio);
    }
    public static float GetMS()
    {
        return Const.baseMS * (1f + tModi.msRatio + sModi.msRatio);
    }
    public static float GetEXP(int value)
    {
        return value * (1f + tModi.expRatio + sModi.expRatio);
    }
    public static float GetDef()
    {
        return tModi.def + sModi.def;
    }
    public static float GetRangeRatio(int type)
    {
        // areaBoost is a percentage and the modifier ratios are fractions: an areaBoost of 20 with
        // ratios 0.1 and 0 gives 1.3.
        return 1f + Player.instance.weaponLevels[type].areaBoost /100f + tModi.rangeRatio + sModi.rangeRatio;
    }
    public static float GetCDR(WeaponInfo info)
    {
        // Clamped to 0..BaseCD: BaseCD 2, reduction 0.5 and ratios 0.1 + 0.1 give 1.5 * 0.8 = 1.2.
        return Mathf.Clamp((info.BaseCD - Player.instance.weaponLevels[info.id].CDReduction) * (1f - tModi.cdrRatio - sModi.cdrRatio), 0f, info.BaseCD);
    }
    public static float GetProjSpd(WeaponInfo info)
    {
        return info.BaseShotSpd * (1f + Player.instance.weaponLevels[info.id].flySpdBoost / 100f + tModi.projectileSpdRatio + sModi.projectileSpdRatio);
    }
    public static float GetProjDur(WeaponInfo info)
    {
        return info.BaseDUR * (1f + Player.instance.weaponLevels[info.id].durationBoost / 100f + tModi.projectileDurRatio + sModi.projectileDurRatio);
    }
    public static float GetPickRange(float collectorScale)
    {
        return collectorScale * (1f + tModi.pickRangeRatio + sModi.pickRangeRatio);
    }
}
