/*
 * Base for UI forms: Init registers the form under m_formName in UImanager.allUIDic and hooks the
 * close button; OnOpen shows it, moves it to the front and plays openSound, OnClose hides it and
 * plays closeSound.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public abstract class UIBase : MonoBase
{
    public UIFormInfo m_formName;

    public Button closeBtn;
    protected GameData gd;
    public override void Init()
    {
        base.Init();
        // Dictionary.Add throws if a form with the same m_formName is already registered.
        UImanager.allUIDic.Add(m_formName, this);
        if (closeBtn != null) closeBtn.onClick.AddListener(() => OnClose());
        gd = Singleton<GameManager>.Instance.gd;
        name = m_formName.ToString();
    }

    protected virtual int openSound => 0;
    protected virtual int closeSound => 1;


    public virtual void OnOpen(object userData)
    {
        gameObject.SetActive_Check(true);
        transform.SetAsLastSibling();
        FunctionScript.PlaySAM(openSound);
    }
    public virtual void OnClose(object userData = null)
    {
        gameObject.SetActive_Check(false);
        FunctionScript.PlaySAM(closeSound);
    }
    public UILayer uiLayer = UILayer.Main;
}
