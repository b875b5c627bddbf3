/*
 * Fills a character attribute panel's Text fields from a RoleInfo and fades the panel in.
 * ShowAttri picks between base values read straight from the role and battle values that add the
 * run's temporary modifier to the game data's permanent modifier. Percent stats are kept as whole
 * numbers in RoleInfo and divided by 100 before formatting, while the modifier ratios are used as
 * they are. ResetAttributeAnim should run before AttributeAnim so the fade starts from a hidden
 * panel.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 展示角色属性的结构脚本
/// </summary>
public class AttributePack : MonoBehaviour
{
    public Text healthTxt;
    public Text dmgRatioTxt;
    public Text hpRecover;
    public Text defenseTxt;
    public Text spdTxt;

    public Text projectileNumTxt;
    public Text projectileSpdTxt;
    public Text projectileDurationTxt;

    public Text atkAreaTxt;

    public Text cdRTxt;
    public Text pickRangeTxt;
    public Text coinRatioTxt;
    public Text expRatioTxt;

    public CanvasGroup attriCG;

    public void ShowAttri(RoleInfo info, bool isInBattle = false)
    {
        if (isInBattle)
        {
            ShowBattleAttri(info);
            return;
        }

        ShowBaseAttri(info);
    }

    private void ShowBaseAttri(RoleInfo info)
    {
        healthTxt.text = info.baseHP.ToString();
        hpRecover.text = info.HPRec.ToString();
        defenseTxt.text = info.def.ToString();
        dmgRatioTxt.text = "+0%";
        // Speed is the base move speed times ten, scaled by the role's percent bonus; with moveSpd
        // 20 it shows baseMS * 10 * 1.2.
        spdTxt.text = ((Const.baseMS * 10f) * (1f + info.moveSpd / 100f)).ToString();

        projectileNumTxt.text = string.Format("+{0}", info.projectileNum);
        projectileSpdTxt.text = "+" + (info.projectileSpd / 100f).ToPercentage();
        projectileDurationTxt.text = "+" + (info.projectileDuration / 100f).ToPercentage();

        atkAreaTxt.text = "+" + (info.boostRange / 100f).ToPercentage();

        cdRTxt.text = "+" + (info.cdr / 100f).ToPercentage();
        pickRangeTxt.text = "+" + (info.pickRange / 100f).ToPercentage();
        coinRatioTxt.text = "+" + (info.boostCoin / 100f).ToPercentage();
        expRatioTxt.text = "+" + (info.boostExp / 100f).ToPercentage();
    }

    private void ShowBattleAttri(RoleInfo info)
    {
        // tData.modifer holds the run's bonuses and gd.modifier the lasting ones; each battle
        // ratio below is their sum.
        DataModifier tempModi = Singleton<GameManager>.Instance.gd.tData.modifer;
        DataModifier staticModi = Singleton<GameManager>.Instance.gd.modifier;

        healthTxt.text = ( (1 + FunctionScript.GetMaxHealthRatio()) * info.baseHP).ToString();
        dmgRatioTxt.text = "+" + (tempModi.dmgRatio + staticModi.dmgRatio).ToPercentage();
        hpRecover.text = (info.HPRec + tempModi.recover + staticModi.recover).ToString();
        defenseTxt.text = (tempModi.def + staticModi.def).ToString();
        // Rounded to a whole number here, unlike the base view, which prints the unrounded float.
        spdTxt.text = Mathf.RoundToInt(Const.baseMS * 10 * FunctionScript.GetMS()).ToString();

        projectileNumTxt.text = string.Format("+{0}", (tempModi.projectNum + staticModi.projectNum));
        projectileSpdTxt.text = "+" + (tempModi.projectileSpdRatio + staticModi.projectileSpdRatio).ToPercentage();
        projectileDurationTxt.text = "+" + (tempModi.projectileDurRatio + staticModi.projectileDurRatio).ToPercentage();

        atkAreaTxt.text = "+" + (tempModi.rangeRatio + staticModi.rangeRatio).ToPercentage();

        cdRTxt.text = "+" + (tempModi.cdrRatio + staticModi.cdrRatio).ToPercentage();
        pickRangeTxt.text = "+" + (tempModi.pickRangeRatio + staticModi.pickRangeRatio).ToPercentage();
        coinRatioTxt.text = "+" + (tempModi.coinRatio + staticModi.coinRatio).ToPercentage();
        expRatioTxt.text = "+" + (tempModi.expRatio + staticModi.expRatio).ToPercentage();
    }

    public void ResetAttributeAnim()
    {
        // Killing tweens first stops a running fade from overwriting the reset alpha.
        attriCG.DOKill();
        attriCG.alpha = 0;
    }

    public void AttributeAnim()
    {
        // SetUpdate(true) makes the fade ignore Time.timeScale, so it still plays while the game
        // is paused.
        attriCG.DOFade(endValue: 1f, 0.5f).SetUpdate(true);
    }
}
