/*
 * Runs a two-step ad offer in the main menu. The form opens on a hint image only. Tapping the hint
 * swaps it for the main panel, which shows the reward gold from DBase.SValue.adGold and logs a
 * show-ad analytics event. If the ad completes, the gold is granted and the form closes. Every
 * close, whether after the ad or from refusing, sets the next ad-event deadline adInterval minutes
 * ahead and clears isMenuPopADReady.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ADPopOutForm : UIBase
{
    public Transform mainPack;

    public Transform hintImg;

    public Text coinNumTxt;

    public override void OnOpen(object userData = null)
    {
        base.OnOpen(userData);

        ShowHintImg();
    }

    void ShowHintImg()
    {
        hintImg.gameObject.SetActive_Check(true);
        mainPack.gameObject.SetActive_Check(false);
    }

    void ShowMainPanel()
    {
        mainPack.gameObject.SetActive_Check(true);

        coinNumTxt.text = DBase.SValue.adGold.ToString();

        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add(UserAnalyticsSystem.Property_reason, "主界面金币");
        UserAnalyticsSystem.Event(UserAnalyticsSystem.Event_showAD, param);
    }

    public void OnCloseShowPanel()
    {
        ShowHintImg();
    }

    public void OnClickHintBtn()
    {
        FunctionScript.PlaySAM(1);
        // The hint is hidden before the main panel opens, so only one of the two is ever visible.
        hintImg.gameObject.SetActive_Check(false);
        ShowMainPanel();
    }

    public void OnClickADBtn()
    {
        // The reward and close only run from the success callback, so backing out of the ad grants
        // nothing. The analytics reason matches the one logged when the panel was shown.
        GameManager.Instance.WatchAD(() =>
        {
            GameDataChanger.ChangeGold(DBase.SValue.adGold, "广告");
            OnClose();
        }, new Dictionary<string, object>(){
                { UserAnalyticsSystem.Property_reason, "主界面金币"},
            });
    }

    public void OnClickRefuseBtn()
    {
        OnClose();
    }

    public override void OnClose(object userData = null)
    {
        // The deadline is set on every close path, so the countdown restarts from now. For
        // example, with adInterval 5, closing at 12:00 schedules the next ad event for 12:05.
        GameManager.Instance.SetDeadLine(Const.TEvent_ADEvent, FunctionScript.GetCurrentTime().AddMinutes(DBase.SValue.adInterval));
        base.OnClose(userData);

        hintImg.gameObject.SetActive_Check(false);
        mainPack.gameObject.SetActive_Check(false);

        gd.baseInfo.isMenuPopADReady = false;
    }

}
