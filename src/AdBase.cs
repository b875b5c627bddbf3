/*
 * Base rewarded-ad flow: ShowRewardedAdVideo stores the reward callback and analytics parameters,
 * and ReWardTakeEffect later pays out by running them once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdBase : MonoBehaviour
{
    public static AdBase Instance;
    protected string adDes;
    protected Action finishAct_Reward;
    public bool isRewardOver;
    [HideInInspector]
    public Dictionary<string, object> adSourcePara = new Dictionary<string, object>();

    public virtual ADMode adMode => ADMode.Unity;

    public virtual void Init()
    {
        // Static Instance points at whichever AdBase last ran Init.
        Instance = this;
    }

    public virtual void ShowRewardedAdVideo(Action fAct, Dictionary<string, object> adSource)
    {
        finishAct_Reward = fAct;
        // A null source keeps the previous parameters, so they carry into the completion event.
        if (adSource != null)
        {
            adSourcePara = adSource;
        }
        isRewardOver = false;
    }

    public virtual void RequestRewardBasedVideo()
    {
    }

    public virtual void ReWardTakeEffect()
    {
        StartCoroutine(ReWardTakeEffectCo());
    }

    private IEnumerator ReWardTakeEffectCo()
    {
        // Waits two frames before paying out the reward.
        yield return null;
        yield return null;
        finishAct_Reward?.Invoke();
        UserAnalyticsSystem.Event(UserAnalyticsSystem.Event_ad_complete, adSourcePara, false);
        // Cleared after use so a repeated ReWardTakeEffect does not grant the reward twice.
        finishAct_Reward = null;
        SaveLoadManager.SaveData(true);
    }
}
