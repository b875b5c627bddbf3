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
        DataModifier baseModi = Singleton<GameManager>.Instance.gd.tData.modifer;
        DataModifier passiveModi = Singleton<GameManager>.Instance.gd.modifier;

        healthTxt.text = ( (1 + FunctionScript.GetMaxHealthRatio()) * info.baseHP).ToString();
        dmgRatioTxt.text = "+" + (baseModi.dmgRatio + passiveModi.dmgRatio).ToPercentage();
        hpRecover.text = (info.HPRec + baseModi.recover + passiveModi.recover).ToString();
        defenseTxt.text = (baseModi.def + passiveModi.def).ToString();
        spdTxt.text = Mathf.RoundToInt(Const.baseMS * 10 * FunctionScript.GetMS()).ToString();

        projectileNumTxt.text = string.Format("+{0}", (baseModi.projectNum + passiveModi.projectNum));
        projectileSpdTxt.text = "+" + (baseModi.projectileSpdRatio + passiveModi.projectileSpdRatio).ToPercentage();
        projectileDurationTxt.text = "+" + (baseModi.projectileDurRatio + passiveModi.projectileDurRatio).ToPercentage();

        atkAreaTxt.text = "+" + (baseModi.rangeRatio + passiveModi.rangeRatio).ToPercentage();

        cdRTxt.text = "+" + (baseModi.cdrRatio + passiveModi.cdrRatio).ToPercentage();
        pickRangeTxt.text = "+" + (baseModi.pickRangeRatio + passiveModi.pickRangeRatio).ToPercentage();
        coinRatioTxt.text = "+" + (baseModi.coinRatio + passiveModi.coinRatio).ToPercentage();
        expRatioTxt.text = "+" + (baseModi.expRatio + passiveModi.expRatio).ToPercentage();
    }

    public void ResetAttributeAnim()
    {
        attriCG.DOKill();
        attriCG.alpha = 0;
    }

    public void AttributeAnim()
    {
        attriCG.DOFade(endValue: 1f, 0.5f).SetUpdate(true);
    }
}
