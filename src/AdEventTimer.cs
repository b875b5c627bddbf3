/*
 * Timer action registered under the ad-event title; when it fires it asks GameManager to create an
 * ad reward.
 */
using UnityEngine;

public class AdEventTimer : TimerFuncBase
{
    public override string title => Const.TEvent_ADEvent;

    public override void Excute(object args = null)
    {
        base.Excute(args);

        GameManager.Instance.CreateAnADReward();
    }
}
