/*
 * Card for one talent type: Show looks up the player's level in that type, shows the next level's
 * data or the last one when maxed, lights one point per level learned and prices the upgrade.
 * Clicking spends gold, learns the level, then asks the parent TraitForm to redraw all cards and
 * play the unlock effect at this icon.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class SingleTrait : MonoBehaviour
{
    [HideInInspector]
    public TraitInfo info;

    public Text des;
    public Text title;
    public Image icon;
    public Image iconCenter;
    public Image[] points;
    public Text priceTxt;
    public Transform levelUpBtn;
    public Transform maxLvlHint;
    public Image btnImg;

    public CanvasGroup cg;
    private int cost;

    public TraitForm parentUI;
      
    public void Show(int type)
    {
        var traitMis = Singleton<GameManager>.Instance.gd.baseInfo.traitLevel;
        var traits = DBase.allTraitByType[type];
        //玩家已经触发过这种类型的天赋，这种情况要检查天赋的等级是否上限
        bool allLevelUp = false;
        int currentLevel = 0;//这个数字从0开始
        if (traitMis.ContainsKey(type))
        {
            currentLevel = traitMis[type];
            // Example: with three levels, a stored level of 1 shows traits[1] and lights point 0;
            // a stored 3 is maxed and shows traits[2] with all three points lit.
            allLevelUp = currentLevel >= traits.Count;
            info = allLevelUp ? traits[traits.Count - 1] : traits[currentLevel];
        }
        else
        {
            // No entry means nothing learned yet, so level 0 and the first entry.
            info = traits[0];
        }
        SetPoint(currentLevel,traits.Count);
        title.text = info.talentName;
        des.text = info.des;
        icon.sprite = ResourceManager.LoadFromResource<Sprite>(LoadedResourceType.WeaponIcon, info.picName);
        iconCenter.sprite = ResourceManager.LoadFromResource<Sprite>(LoadedResourceType.Icon, info.nailIconName);
        cost = info.talentCoin;
        SetBtn(allLevelUp);
        priceTxt.text = cost.ToString();
    }

    void SetPoint(int level,int maxLevel)
    {
        for (int i = 0; i < points.Length; i++)
        {
            // Points beyond the type's level count are hidden.
            if(i< maxLevel)
            {
                points[i].gameObject.SetActive_Check(true);
               points[i].color = i < level ? Const.upgradedTraitCol : Const.lockedTraitCol;
            }
            else
            {
                points[i].gameObject.SetActive_Check(false);
            }
        }
    }


    void SetBtn(bool isMaxLevel)
    {
        maxLvlHint.gameObject.SetActive_Check(isMaxLevel);
        levelUpBtn.gameObject.SetActive_Check(!isMaxLevel);
        if (isMaxLevel)
        {
            return;
        }
        // The sprite only signals affordability; the click handler repeats the money check.
        btnImg.sprite = ResourceManager.LoadFromResource<Sprite>(LoadedResourceType.Icon, cost > Singleton<GameManager>.Instance.gd.Money ? "按钮_灰" : "按钮_红");
    }
    public void OnClickBtn()
    {
        if (cost > Singleton<GameManager>.Instance.gd.Money)
        {
            Singleton<UImanager>.Instance.OpenUIForm(UIFormInfo.WarningForm, "铜钱不足");
            return;
        }
        // cost was captured by the last Show call.
        GameDataChanger.ChangeGold(-cost, "升级秘籍", false, true);
        GameDataChanger.StudyMiji(info.type);
        // Redrawn without resetting alpha so cards stay visible after the purchase.
        parentUI.ShowAllTrait(false);
        parentUI.ShowUnlockVFX(icon.transform.position);

    }

    public void ShowAnim()
    {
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
}
