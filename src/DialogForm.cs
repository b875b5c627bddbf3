/*
 * Shows a typed-out dialog line. On open, the activeGO objects are hidden, the mask fades, and
 * after 0.4s they reappear and AnimationBase starts typing the content. Because Init deactivates
 * the form, Update only polls the mouse while the dialog is shown. A click either completes the
 * typing at once or, if typing is done, closes the form and runs the callback from DialogArgs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogForm : UIBase
{
    public Text dialog;

    System.Action finalAct;

    public Image mask;

    public GameObject[] activeGO;

    private void Update() {
        if(Input.GetMouseButtonDown(0))
        {
            FinishDialog();
        }
    }

    public override void Init()
    {
        base.Init();

        gameObject.SetActive_Check(false);
    }

    public override void OnOpen(object args)
    {
        base.OnOpen(args);

        foreach(var go in activeGO)
        {
            go.gameObject.SetActive_Check(false);
        }

        // userData must be a DialogArgs; any other type makes this cast throw.
        DialogArgs trueArgs = (DialogArgs)args;
        finalAct = trueArgs.finalAct;

        dialog.text = "";
        // Stops a reveal still running from an earlier open, so it cannot type over the new
        // content.
        StopAllCoroutines();
        StartCoroutine(StartAnimCo(trueArgs.dialogContent));
    }

    IEnumerator StartAnimCo(string content)
    {
        mask.Fade(0,0.5f,0.5f);
        yield return new WaitForSeconds(0.4f);
        foreach(var go in activeGO)
        {
            go.gameObject.SetActive_Check(true);
        }
        Singleton<AnimationBase>.Instance.TypeString(dialog, content);
    }

    void FinishDialog()
    {
        if(IsFinishTyping())
        {
            // The form closes before the callback runs, so the callback sees it already closed.
            OnClose();
            finalAct?.Invoke();
        }
        else
        {
            CompleteTypingDialog();
        }
    }

    bool IsFinishTyping()
    {
        return Singleton<AnimationBase>.Instance.IsFinishedTyping(dialog);
    }

    void CompleteTypingDialog()
    {
        Singleton<AnimationBase>.Instance.InstanceFinishTyping(dialog);
    }

}
