/*
 * Character selection screen that keeps a pool of SingleChar items, one per role and padded to
 * nine, and shows the chosen role's portrait, weapon, effect, attributes and the one button that
 * fits its unlock state. Choosing a role sets chooseChar, which every button handler and panel
 * update reads, so a role must be chosen before they run; OnOpen picks item 0. Unlocking by price
 * deducts money at once, while unlocking by ad waits for WatchAD's callback; both then make the
 * role current and refresh the list. Panels fade and slide into place on open and on each choice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PlayerForm : UIBase
{
    public AttributePack attriPack;
    public SingleChar tempalte;
    public Transform contentParent;
    private SingleChar chooseChar;
    public Image protraitImg;
    public Text charNameTxt;
    public Text weaponTxt;
    public Text effectTxt;
    public Transform unlockBtn;
    public Transform useBtn;
    public Transform adUnlockBtn;
    public Text unlockPriceTxt;
    public Image unlockBtnImg;
    public CanvasGroup charTitleCg;
    public CanvasGroup charPackCg;
    public CanvasGroup unlockCg;
    private float unlockPanelPosY;
    private float charPanelPosY;
    private List<SingleChar> itemPool = new List<SingleChar>();

    protected override int openSound { get; } = 3;

    public override void Init()
    {
        base.Init();
        tempalte.gameObject.SetActive_Check(false);
        // Stored as the slide target for CharPackAnim, half the top offset below the panel's
        // layout position.
        charPanelPosY = transform.Find("CharPack").localPosition.y-Singleton<GameManager>.Instance.UITopOffset/2f;
        unlockPanelPosY = transform.Find("UnlockPack").localPosition.y;

        // Moves the attribute pack and title down by the top offset; the character pack's height
        // shrinks by the same offset below.
        attriPack.transform.Translate(-Singleton<GameManager>.Instance.UITopOffset * Vector2.up);
        charTitleCg.transform.Translate(-Singleton<GameManager>.Instance.UITopOffset * Vector2.up);

        charPackCg.GetComponent<RectTransform>().sizeDelta =
            charPackCg.GetComponent<RectTransform>().sizeDelta
                .WithV2(y: charPackCg.GetComponent<RectTransform>().sizeDelta.y - Singleton<GameManager>.Instance.UITopOffset);

        // Creates one pooled item per role up front, so later GetChar calls for those indexes only
        // reactivate them.
        for (var i = 0; i < DBase.AllRoles.Count; i++)
        {
            GetChar(i);
        }
    }

    public override void OnOpen(object userData)
    {
        base.OnOpen(userData);
        UserAnalyticsSystem.Event(UserAnalyticsSystem.Event_RolePage, null);
        UpdateCharPanel();
        // Selects item 0 without the slide, because StartAllAnimCo plays all the intros right
        // after.
        OnChooseChar(GetChar(0), false);
        // Stops a sequence still running from an earlier open so the two do not overlap.
        StopAllCoroutines();
        StartCoroutine(StartAllAnimCo());
    }

    /// <summary>
    /// Reuses the pooled item at index, or creates one from the template when index is past the
    /// pool's end. A new item is appended, not placed at index, so indexes must be requested in
    /// order.
    /// </summary>
    private SingleChar GetChar(int index)
    {
        if (index < itemPool.Count)
        {
            itemPool[index].gameObject.SetActive(true);
            return itemPool[index];
        }

        var charObj = Instantiate(tempalte, contentParent);
        charObj.name = "Char" + index;
        // Clicks on any item go through OnChooseChar with animation.
        charObj.onClickAct = (x) => { OnChooseChar(x); };
        itemPool.Add(charObj);
        charObj.gameObject.SetActive(true);
        return charObj;
    }

    private void OnChooseChar(SingleChar chosen, bool isAnim = true)
    {
        // Refreshes the previously chosen item first, then the new one, so both update their
        // selection state.
        if (chooseChar != null)
            chooseChar.UpdateChooseStat();
        chooseChar = chosen;
        chooseChar.UpdateChooseStat();
        var values = new Dictionary<string, object>();
        // The role id is the key into AllRoles.
        values.Add(UserAnalyticsSystem.Property_target, DBase.AllRoles[chosen.myChar].name);
        UserAnalyticsSystem.Event(UserAnalyticsSystem.Event_ClickRole, values);
        UpdateUnlockPanel();
        UpdateAttriPanel();
        // With isAnim false, the unlock panel keeps whatever state StartAllAnimCo gives it.
        if(!isAnim)
            return;
        ResetUnlockAnim();
        UnlockAnim();
    }

    private void UpdateCharPanel()
    {
        // Items follow AllRoles' enumeration order, and slots left below nine show role 0. With 6
        // roles, items 6 to 8 get 0; with nine or more roles nothing is padded.
        var index = 0;
        foreach (var info in DBase.AllRoles)
        {
            GetChar(index).ShowChar(info.Key);
            index++;
        }
        for (; index < 9; index++)
        {
            GetChar(index).ShowChar(0);
           
        }
    }

    private void UpdateAttriPanel()
    {
        attriPack.ShowAttri(DBase.AllRoles[chooseChar.myChar]);
    }

    private void UpdateUnlockPanel()
    {
        var nowCharInfo = DBase.AllRoles[chooseChar.myChar];
        protraitImg.sprite = ResourceManager.LoadFromResource<Sprite>(LoadedResourceType.Icon, nowCharInfo.name);
        charNameTxt.text = nowCharInfo.name;
        weaponTxt.text = DBase.AllWeapons[nowCharInfo.weaponID].name;
        effectTxt.text = nowCharInfo.effect;

        // All three buttons are hidden first, so at most one ends up visible.
        unlockBtn.gameObject.SetActive_Check(false);
        useBtn.gameObject.SetActive_Check(false);
        adUnlockBtn.gameObject.SetActive_Check(false);

        //解锁后
        //解锁且未装备
        if (gd.baseInfo.unlockChars.Contains(nowCharInfo.id))
        {
            // An unlocked role shows the use button only when it is not already the current role.
            useBtn.gameObject.SetActive_Check(gd.baseInfo.currentUseChar != nowCharInfo.id);
        }
        //未解锁有价格
        else if (nowCharInfo.unlock > 0)
        {
            unlockBtn.gameObject.SetActive_Check(true);
            unlockPriceTxt.text = nowCharInfo.unlock.ToString();
            // The grey sprite is used when the price is above the player's money. Equal money gets
            // the red one, matching the check in OnClickUnlockBtn.
            unlockBtnImg.sprite = ResourceManager.LoadFromResource<Sprite>(LoadedResourceType.Icon,
                nowCharInfo.unlock > Singleton<GameManager>.Instance.gd.Money ? "按钮_灰" : "按钮_红");
        }
        else
        {
            // Roles with no positive price can only be unlocked by ad, and each time this panel
            // shows one, an ad-shown analytics event is sent.
            adUnlockBtn.gameObject.SetActive_Check(true);
            var values = new Dictionary<string, object>();
            values.Add(UserAnalyticsSystem.Property_reason, "解锁角色");
            UserAnalyticsSystem.Event(UserAnalyticsSystem.Event_showAD, values);
        }
    }

    public void OnClickChooseBtn()
    {
        GameDataChanger.SetCurrentRole(chooseChar.myChar);
        useBtn.gameObject.SetActive_Check(false);
        UpdateCharPanel();
    }

    public void OnClickUnlockBtn()
    {
        var nowCharInfo = DBase.AllRoles[chooseChar.myChar];
        // Equal money is enough; only a shortfall opens the warning and stops.
        if (gd.Money < nowCharInfo.unlock)
        {
            Singleton<UImanager>.Instance.OpenUIForm(UIFormInfo.WarningForm, "铜钱不足");
            return;
        }

        // The price is passed negated so that ChangeGold deducts it.
        GameDataChanger.ChangeGold(-nowCharInfo.unlock, "解锁角色", false, true);
        GameDataChanger.UnlockRole(nowCharInfo.id);
        GameDataChanger.SetCurrentRole(nowCharInfo.id);
        unlockBtn.gameObject.SetActive_Check(false);
        UpdateCharPanel();
    }

    public void OnClickAdBtn()
    {
        var main = Singleton<GameManager>.Instance;
        // chooseChar is read when the callback runs, not at click time.
        Action changeSkin = () =>
        {
            GameDataChanger.UnlockRole(chooseChar.myChar);
            GameDataChanger.SetCurrentRole(chooseChar.myChar);
            adUnlockBtn.gameObject.SetActive_Check(false);
            UpdateCharPanel();
        };
        var values = new Dictionary<string, object>();
        values.Add(UserAnalyticsSystem.Property_reason, "解锁角色");
        main.WatchAD(changeSkin,values);
    }

    /// <summary>
    /// Hides all three panels, then plays their intros 0.4 seconds apart: attributes, then the
    /// character pack, then the unlock panel.
    /// </summary>
    public IEnumerator StartAllAnimCo()
    {
        attriPack.ResetAttributeAnim();
        ResetCharAnim();
        ResetUnlockAnim();
        attriPack.AttributeAnim();
        yield return new WaitForSeconds(0.4f);
        CharPackAnim();
        yield return new WaitForSeconds(0.4f);
        UnlockAnim();
    }

    //------------------------------解锁
    //退出动画重置
    private void ResetUnlockAnim()
    {
        // Kills running fade and move tweens so a new intro does not stack on an old one.
        unlockCg.DOKill();
        unlockCg.transform.DOKill();
        unlockCg.alpha = 0;
    }

    /*进入
     */
    private void UnlockAnim()
    {
        unlockCg.DOFade(1, 0.5f);
        // Starts 40 units below its stored position and slides up over the same half second as the
        // fade.
        unlockCg.transform.localPosition =
            unlockCg.transform.localPosition.WithV3(y: unlockPanelPosY - 40);
        unlockCg.transform.DOLocalMoveY(unlockPanelPosY, 0.5f);
    }

    //------------------------------人物面板
    //退出动画重置
    void ResetCharAnim()
    {
        charPackCg.DOKill();
        charPackCg.alpha = 0;
        charTitleCg.alpha = 0;
        charTitleCg.DOKill();
        charPackCg.transform.DOKill();
    }

    /*
     进入
     */
    public void CharPackAnim()
    {
        charTitleCg.DOFade(1, 0.5f);
        charPackCg.DOFade(1, 0.5f);
        // Same pattern as UnlockAnim, but starting 60 units below charPanelPosY.
        charPackCg.transform.localPosition =
            charPackCg.transform.localPosition.WithV3(y: charPanelPosY - 60);
        charPackCg.transform.DOLocalMoveY(charPanelPosY, 0.5f);
    }
}
