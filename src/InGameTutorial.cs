/*
 * In-battle help panel. Init opens it automatically only when tutorial 10 is not yet in
 * finishTutorials and the config enables tutorials; otherwise it hides the panel. Opening runs a
 * short sequence that pauses the game under this panel's reason key and then enables the close
 * button and fades in the text. Closing hides the panel, unpauses and records tutorial 10 once.
 * OnDisable and OnDestroy also unpause, so removing the panel cannot leave that pause reason
 * active.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class InGameTutorial : MonoBehaviour
{
    public Button closeBtn;

    public Text hintText;


    public Transform mainpanel;

    public void Init()
    {
        if(!Singleton<GameManager>.Instance.gd.baseInfo.finishTutorials.Contains(10) 
            && Singleton<GameManager>.Instance.gameConfig.isTutorial)
        {
            OpenWindow();
        }
        else{
            mainpanel.gameObject.SetActive_Check(false);
        }
    }

    IEnumerator AnimCo()
    {
        hintText.DOKill();
        hintText.color = new Color(1,1,1,0);
        closeBtn.interactable = false;
        // Realtime waits and SetUpdate(true) keep the sequence running regardless of
        // Time.timeScale, so it finishes even if pausing stops scaled time.
        yield return new WaitForSecondsRealtime(0.1f);
        Singleton<GameManager>.Instance.PauseGame(true, "教程");
        yield return new WaitForSecondsRealtime(0.5f);
        closeBtn.interactable = true;
        hintText.DOFade(1, 1f).SetUpdate(true);
    }
    
    public void OnClickClose()
    {
        mainpanel.gameObject.SetActive(false);
        Singleton<GameManager>.Instance.PauseGame(false, "教程");

        // The Contains check keeps tutorial 10 from being recorded twice.
        if(!Singleton<GameManager>.Instance.gd.baseInfo.finishTutorials.Contains(10))
        {
            Singleton<GameManager>.Instance.gd.baseInfo.finishTutorials.Add(10);
        }
    }

    private void OnDestroy() {
        Singleton<GameManager>.Instance.PauseGame(false, "教程");
    }

    public void OnDisable() {
        Singleton<GameManager>.Instance.PauseGame(false, "教程");
    }

    public void OpenWindow()
    {
        mainpanel.gameObject.SetActive_Check(true);
        StartCoroutine(AnimCo());
    }

}
