/*
 * Main menu shell. It shows the gold counter and character portrait and a tab bar that swaps among
 * the trait, map-choose and player forms, moving the highlight under the chosen tab's button. It
 * listens for the gold and portrait update events. On open it shows gold without animation and
 * selects the combat tab. It then either pops the ad offer, when isMenuPopADReady is set, or
 * starts an ad-event countdown if none is pending.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class MenuForm : UIBase
{
    /// <summary>
    /// Value currently displayed, carried between tweens so each count starts from what is shown.
    /// </summary>
    int moneyCache;
    private Tween moneyTween;

    public Transform bottomPanel, topModule;

    public Text moneyTxt;

    public Image protraitImg;

    /// <summary>
    /// Tab form opened last; it is closed before another tab opens.
    /// </summary>
    private UIBase openedBase;

    public Transform highlight, traitBtn, combatBtn, charBtn;
    public RectTransform topBGUI;


    public override void Init()
    {
        base.Init();

        RegisterEvent(EventCode.UpdateGold_UI);
        RegisterEvent(EventCode.UpdateProptrait_UI);

        UpdateProtrait();

        var rect = topModule.transform.parent.GetComponent<RectTransform>();
        // Same top inset rule as the battle HUD: the larger of the UI top offset and the existing
        // inset.
        rect.offsetMax = new Vector2(0, -Mathf.Max(GameManager.Instance.UITopOffset, Mathf.Abs(rect.offsetMax.y)));

        // The top background is sized to the offset's height and shifted up by the same amount,
        // filling the band above the moved content.
        topBGUI.sizeDelta = new Vector2(topBGUI.sizeDelta.x, GameManager.Instance.UITopOffset);
        topBGUI.transform.Translate(Vector2.up * GameManager.Instance.UITopOffset);
    }

    public override void OnOpen(object userData)
    {
        base.OnOpen(userData);

        UpdateMoney(false);

        //ui.openForm 初始打开界面 无法屏绝其他ui激活
        OnClickCombatBtn();

        if (gd.baseInfo.isMenuPopADReady)
        {
            Singleton<UImanager>.Instance.OpenUIForm(UIFormInfo.ADPopOutForm);
        }else{
            // A deadline is only set when no ad event is pending, so reopening the menu does not
            // push back a running countdown.
            if(!gd.baseInfo.impromptuEvents.ContainsKey(Const.TEvent_ADEvent))
            {
                GameManager.Instance.SetDeadLine(Const.TEvent_ADEvent, FunctionScript.GetCurrentTime().AddMinutes(DBase.SValue.adInterval));
            }
        }
    }

    public override void Execute(string eventcode, object args)
    {
        base.Execute(eventcode, args);

        if (eventcode == EventCode.UpdateGold_UI)
        {
            UpdateMoney();
        }else if(eventcode == EventCode.UpdateProptrait_UI)
        {
            UpdateProtrait();
        }
    }

    void UpdateMoney(bool isNeedAnim = true)
    {
        // No animation when the amount is unchanged or when opening; the tween counts from the
        // shown value to gd.Money over 1s, and a count still running is stopped first.
        moneyTween?.Kill();
        // Since a killed tween leaves moneyCache at its mid value, a new count resumes from the
        // displayed number. For example, showing 100 while gold becomes 160 counts 100 to 160 over
        // 1s.
        if (!isNeedAnim || gd.Money == moneyCache)
        {
            moneyCache = gd.Money;
            moneyTxt.text = moneyCache.ToString();
        }
        else
        {
            moneyTween = DOTween.To(() =>
            {
                return moneyCache;
            }, x =>
            {
                moneyCache = x;
            }, gd.Money, 1f)
            .OnUpdate(() =>
            {
                moneyTxt.text = moneyCache.ToString();
            })
            .OnComplete(()=>
            {
                // Snaps the cache to the final amount once the count ends.
                moneyCache = gd.Money;
            });
        }
    }

    public void OnClickTraitBtn()
    {
        // Clicking the active tab again closes it and then opens it again.
        if (openedBase != null)
        {
            openedBase.OnClose();
        }
        Singleton<UImanager>.Instance.OpenUIForm(UIFormInfo.TraitForm);
        openedBase = UImanager.GetUI<TraitForm>(UIFormInfo.TraitForm);
        highlight.transform.localPosition = traitBtn.transform.localPosition;
    }


    public void OnClickCombatBtn()
    {
        if (openedBase != null)
        {
            openedBase.OnClose();
        }
        Singleton<UImanager>.Instance.OpenUIForm(UIFormInfo.MapChooseForm);
        openedBase = UImanager.GetUI<MapChooseForm>(UIFormInfo.MapChooseForm);
        highlight.transform.localPosition = combatBtn.transform.localPosition;
    }

    public void OnClickCharBtn()
    {
        if (openedBase != null)
        {
            openedBase.OnClose();
        }
        Singleton<UImanager>.Instance.OpenUIForm(UIFormInfo.PlayerForm);
        openedBase = UImanager.GetUI<PlayerForm>(UIFormInfo.PlayerForm);
        highlight.transform.localPosition = charBtn.transform.localPosition;
    }

    public void OnClickSetting()
    {
        Singleton<UImanager>.Instance.OpenUIForm(UIFormInfo.SettingForm);
    }

    public void UpdateProtrait()
    {
        // currentUseChar is the key into DBase.AllRoles; the portrait sprite is loaded from Icon
        // resources by that role's name.
        RoleInfo info = DBase.AllRoles[gd.baseInfo.currentUseChar];

        protraitImg.sprite = ResourceManager.LoadFromResource<Sprite>(LoadedResourceType.Icon, info.name);
    }

}
