using UnityEngine;

/// <summary>
/// 在倒计时器倒完后执行什么函数
/// 也可用于Update里面的 多表需求 例如在deadline到达时 触发的广告奖励
/// </summary>
public abstract class TimerFuncBase
{
    public virtual string title => "";

    /// <summary>
    /// 执行基类，args为临时参数
    /// </summary>
    /// <param name="args"></param>
    public virtual void Excute(object args = null)
    {

    }
}
