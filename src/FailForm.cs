/*
 * Drives the game-over panel. Opening it pauses the game under the reason "失败界面", shows the run's
 * loot coins, shows the revive button only early in the run, and logs the ad-offer and death
 * analytics. AnimCo then reveals the parts in sequence. OnWatchAD revives the player through an ad
 * callback, and OnExit leaves the scene; both go through OnClose, which, like OnDestroy, releases
 * the pause under the same reason.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FailForm : UIBase
{
    /// <summary>
    /// The ad and exit groups stay non-interactable until their fade finishes, so they cannot be
    /// pressed while half visible.
    /// </summary>
    public CanvasGroup  adCG;
    public CanvasGroup exitCG;
    public CanvasGroup coinCG;
    public Text coinTxt;
    public Image failImg;
    public Transform reviveBtn;
    public override void OnOpen(object userData)
    {
        base.OnOpen(userData);
        StartCoroutine(AnimCo());
        Singleton<GameManager>.Instance.PauseGame(true, "失败界面");
        coinTxt.text = Player.instance.lootCoins.ToString();
        // Revive is offered only while the spawner's min is below 30.
        reviveBtn.gameObject.SetActive_Check(EnemySpawner.instance.min< 30);

        UserAnalyticsSystem.Event(UserAnalyticsSystem.Event_showAD, new Dictionary<string, object>() {
            { UserAnalyticsSystem.Property_reason,"续命"}
        });
        // The death event records the spawner's min, the revive count and the box count at the
        // moment the panel opens.
        UserAnalyticsSystem.Event(UserAnalyticsSystem.Event_BattleDie, new Dictionary<string, object>() {
            { UserAnalyticsSystem.Property_dietime,EnemySpawner.instance.min},
            { UserAnalyticsSystem.Property_rebirthtimes,Player.instance.reviveTimes},
            { UserAnalyticsSystem.Property_tripleboxtimes,Player.instance.boxLevelTimes}
        });
      

    }

    /// <summary>
    /// Every tween runs with SetUpdate(true) and every wait is WaitForSecondsRealtime, so the
    /// sequence advances independently of Time.timeScale. With the waits of 0.5 s, the ad group
    /// starts at 0.5 s, the exit group at 1.0 s and the coins at 2.0 s.
    /// </summary>
    IEnumerator AnimCo()
    {
        // Kills leftover tweens before resetting, so reopening the panel mid-animation starts from
        // the reset state.
        adCG.DOKill(false);
        exitCG.DOKill(false);
        coinCG.DOKill(false);
        adCG.transform.DOKill(false);
        exitCG.transform.DOKill(false);

        adCG.alpha = exitCG.alpha = coinCG.alpha = 0;
        adCG.interactable = exitCG.interactable = false;
        adCG.transform.localScale = exitCG.transform.localScale = Vector3.one * 0.5f;
        failImg.color = new Color(1, 1, 1, 0);
        failImg.DOColor(Color.white, 1.5f).SetUpdate(true);
        yield return new WaitForSecondsRealtime(0.5f);
        adCG.transform.DOScale(1, 0.5f).SetUpdate(true);
        adCG.DOFade(1, 0.5f).SetUpdate(true).OnComplete(() => {
            adCG.interactable = true;
        });
        yield return new WaitForSecondsRealtime(0.5f);
        exitCG.transform.DOScale(1, 0.5f).SetUpdate(true);
        exitCG.DOFade(1, 0.5f).SetUpdate(true).OnComplete(() => {
            exitCG.interactable = true;
        });
        yield return new WaitForSecondsRealtime(0.5f);
        exitCG.transform.DOScale(1, 0.5f).SetUpdate(true);
        exitCG.DOFade(1, 0.5f).SetUpdate(true).OnComplete(() => {
            exitCG.interactable = true;
        });
        yield return new WaitForSecondsRealtime(0.5f);
        coinCG.DOFade(1, 0.5f).SetUpdate(true);
        
    }

    public override void OnClose(object userData = null)
    {
        base.OnClose(userData);
        Singleton<GameManager>.Instance.PauseGame(false, "失败界面");
    }
    public override void OnDestroy()
    {
        base.OnDestroy();
        // Releasing the pause here as well keeps the game from staying paused if the panel is
        // destroyed without OnClose.
        Singleton<GameManager>.Instance.PauseGame(false, "失败界面");
    }
    public void OnWatchAD()
    {
        // The panel closes and the player revives only inside the completion callback passed to
        // WatchAD.
        Singleton<GameManager>.Instance.WatchAD(() =>
        {
            OnClose();
            Player.instance.Revive();
        }, new Dictionary<string, object>() {
            { UserAnalyticsSystem.Property_reason,"续命"}
        });
      
    }
    /// <summary>
    /// Closes first so the pause is released before ChangeScene(false), then adds one to the user's
    /// challenge-times property.
    /// </summary>
    public void OnExit()
    {
        OnClose();
        Singleton<GameManager>.Instance.ChangeScene(false);
        UserAnalyticsSystem.UserAdd(new Dictionary<string, object>() {
            { UserAnalyticsSystem.Property_User_Victory_Chanllenge_Times, 1}
        });
    }
}
