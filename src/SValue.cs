using UnityEngine;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using DG.Tweening;

/// <summary>
/// Tuning values read at run time, such as the ad popup's reward and the wait between ad popups.
/// </summary>
[System.Serializable]
public class SValue
{
    /// <summary>
    /// 最大武器和被动数量
    /// </summary>
    public int maxWeapons, maxPassive;
    
    /// <summary>
    /// 抽奖获得的金币
    /// </summary>
    public int[] lootBoxRewardCoin;

    /// <summary>
    /// 升级经验曲线表
    /// </summary>
    public float[] levelUpPara;

    /// <summary>
    /// 经验掉落物的概率
    /// </summary>
    public float expDropRate;
    

    /// <summary>
    /// 观看广告获得的金币数
    /// </summary>
    public int adGold;
    /// <summary>
    /// 观看两次广告的时间间隔
    /// </summary>
    public int adInterval;
}
