/*
 * Map card with locked and unlocked panels, a scale-and-fade entrance, and a go button that
 * changes scene and records a challenge start.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class SingleMap : MonoBehaviour
{
    public Transform lockPanel;
    public Transform unlockPanel;
    public CanvasGroup cg;
    public void SetLockMap()
    {
        lockPanel.gameObject.SetActive_Check(true);
        unlockPanel.gameObject.SetActive_Check(false);
    }

    public void SetUnlockMap()
    {
        lockPanel.gameObject.SetActive_Check(false);
        unlockPanel.gameObject.SetActive_Check(true);

    }

    public void ShowAnim()
    {
        // Grows from half size to full while fading in over 0.5 seconds; ResetAnim must run first
        // so the fade starts from zero alpha.
        transform.localScale = Vector3.one * 0.5f;
        transform.DOScale(1f, 0.5f);
        cg.DOFade(1f, 0.5f);

    }
    public void ResetAnim()
    {
        cg.DOKill();
        transform.DOKill();
        cg.alpha = 0;
    }

    public void OnClickGoBtn()
    {
        Singleton<GameManager>.Instance.ChangeScene(true);
        var dic = new Dictionary<string, object>();
        // Adds 1 to the user's total challenge count.
        dic.Add(UserAnalyticsSystem.Property_User_Total_Chanllenge_Times, 1);
        UserAnalyticsSystem.UserAdd(dic);
        UserAnalyticsSystem.Event(UserAnalyticsSystem.Event_StartChanllenge);
    }
}
