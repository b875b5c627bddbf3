using UnityEngine;

/// <summary>
/// Runs when the "ADEvent" deadline is reached and starts an ad reward.
/// </summary>
public class AdEventTimer : TimerFuncBase
{
    public override string title => "ADEvent";

    public override void Excute(object args = null)
    {
        base.Excute(args);

        GameManager.Instance.CreateAnADReward();
    }
}
