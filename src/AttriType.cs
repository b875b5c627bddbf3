/// <summary>
/// 属性类型，表格(Passive、Trait的AttriType列)里存的是枚举值，顺序不能改
/// </summary>
public enum AttriType
{
    /// <summary>
    /// Values count from 0 in declaration order: DMGPtg is 0, ProjectNum is 11 and RangePtg is 14.
    /// </summary>
    DMGPtg,
    CDRPtg,
    CoinOnce,
    CoinPtg,
    DEF,
    EXPPtg,
    HPRec,
    HealthOnce,
    MAXHPRatio,
    MoveSpdPtg,
    PickRangePtg,
    ProjectNum,
    ProjectDurPtg,
    ProjectSpdPtg,
    RangePtg
}
