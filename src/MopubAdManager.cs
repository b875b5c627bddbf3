/*
 * Shows rewarded video ads through the Mopub SDK for the game's AdBase. Init registers a listener
 * that holds this manager, and ShowRewardedAdVideo shows the "NineTrial" video only if the SDK
 * reports one ready, otherwise it opens a warning form. The listener mutes game audio while an ad
 * plays and unmutes it on close or completion. Completion also applies the reward on the manager
 * and marks it over. Init must run before any ad is shown, or these callbacks never reach this
 * manager.
 */
using System;
using System.Collections.Generic;
using MopubNS;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MopubAdManager : AdBase
{
    public class RewardADListener : MopubRewardedVideoListener
    {
        /// <summary>
        /// The manager that the completion callback rewards.
        /// </summary>
        MopubAdManager admanager = null;

        public RewardADListener(MopubAdManager admanager)
        {
            this.admanager = admanager;
        }

        /// <summary>
        /// 当奖励广告播放视频的时候回调此函数 
        /// </summary>
        public void onRewardedVideoStarted(string gameEntry, MopubAdInfo adInfo)
        {
            Debug.Log($"show reward start {gameEntry},network: {adInfo.networkType}, adUnitId: {adInfo.adUnitId}, placementId: {adInfo.placementId}");
            // Game audio is muted while the ad plays and unmuted in the close and complete
            // callbacks.
            Sound.Instance.SetAdMute(true);
        }
        /// <summary>
        /// 当奖励视频广告播放错误的时候回调此函数 
        /// </summary>
        public void onRewardedVideoPlaybackError(string gameEntry, int errorCode, string msg)
        {
            Debug.Log($"show reward error {gameEntry}");
        }
        /// <summary>
        /// 当用户点击奖励视频的时候回调此函数 
        /// </summary>
        public void onRewardedVideoClicked(string gameEntry, MopubAdInfo adInfo)
        {
            Debug.Log($"show reward click {gameEntry},network: {adInfo.networkType}, adUnitId: {adInfo.adUnitId}, placementId: {adInfo.placementId}");
        }
        /// <summary>
        /// 当用户关闭广告的时候回调此函数
        /// </summary>
        public void onRewardedVideoClosed(string gameEntry, MopubAdInfo adInfo)
        {
            Debug.Log($"show reward close {gameEntry},network: {adInfo.networkType}, adUnitId: {adInfo.adUnitId}, placementId: {adInfo.placementId}");
            Sound.Instance.SetAdMute(false);
        }
        /// <summary>
        /// 当用户完成视频广告的时候回调此函数 
        /// </summary>
        public void onRewardedVideoCompleted(string gameEntry, MopubAdInfo adInfo)
        {
            Debug.Log($"show reward complete {gameEntry},network: {adInfo.networkType}, adUnitId: {adInfo.adUnitId}, placementId: {adInfo.placementId}");
            // The reward is applied before isRewardOver is set.
            admanager.ReWardTakeEffect();
            admanager.isRewardOver = true;
            Sound.Instance.SetAdMute(false);
        }
    }

    public override void ShowRewardedAdVideo(Action fAct, Dictionary<string, object> adSource)
    {
        base.ShowRewardedAdVideo(fAct, adSource);
        // The same "NineTrial" entry is checked for readiness and then shown.
        if (MopubNS.MopubSdk.getInstance().hasRewardedVideo("NineTrial"))
        {
            MopubSdk.getInstance().showRewardVideoAd("NineTrial");
        }
        else
        {
            // When no ad is ready, a warning form asks the player to try again later.
            UImanager.Instance.OpenUIForm(UIFormInfo.WarningForm, "广告加载失败:( 请稍后再尝试一下吧");
        }
    }
    
    public override void Init()
    {
        base.Init();
        // Each call registers a new listener in place of the SDK's current one.
        MopubNS.MopubSdk.getInstance().setRewardedVideoListener(new RewardADListener(this));
    }
}
