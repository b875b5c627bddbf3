/*
 * Additive stat modifiers kept as plain fields, all starting at 0. Each Change method logs the old
 * and new value and then adds its argument, so repeated calls accumulate. Print formats every
 * field for the debug dump. GameData keeps one persistent instance that is saved, and TempData
 * keeps a separate session instance that is rebuilt on each Init.
 */
using System;
using UnityEngine;

[Serializable]
public class DataModifier
{
    //除了DataIndex外的全部二维数组行列
    public float dmgRatio=0;//ok
    public float expRatio=0;//ok
    public int def=0;//ok
    public int projectNum=0;//ok
    public float recover=0;//ok
    public float rangeRatio=0;//ok
    public float projectileSpdRatio=0;//ok
    public float projectileDurRatio=0;//ok
    public float cdrRatio=0;//ok
    public float pickRangeRatio=0;//ok
    public float msRatio=0;//ok
    public float coinRatio=0;//ok
    public float maxHPRatio = 0;//ok
    /// <summary>
    /// Ratio fields go through ToPercentage, while def, projectNum and recover are printed raw.
    /// Each field is one line ending in a newline, so the result can be appended straight into a
    /// larger dump, as PrintGD does.
    /// </summary>
    public string Print()
    {
        string s ="";
           s+="伤害: "+dmgRatio.ToPercentage()+"\n";
           s+=$"防御: {def}\n";
           s+="最大生命: "+maxHPRatio.ToPercentage()+"\n";
           s+="经验: "+expRatio.ToPercentage()+"\n";
           s+=$"弹道数量: {projectNum}\n";
           s+=$"回复: {recover}\n";
           s+="范围: "+rangeRatio.ToPercentage()+"\n";
           s+="弹道速度: "+projectileSpdRatio.ToPercentage()+"\n";
           s+="CD: "+cdrRatio.ToPercentage()+"\n";
           s+="弹道持续: "+projectileDurRatio.ToPercentage()+"\n";
           s+="拾取范围: "+pickRangeRatio.ToPercentage()+"\n";
           s+="移动速度: "+msRatio.ToPercentage()+"\n";
           s+="金币获取: "+coinRatio.ToPercentage()+"\n";
        
        
        return s;
    }

    #region 修改属性

    /// <summary>
    /// Adds rather than multiplies: a dmgRatio of 0.1 becomes 0.15 after ChangeDmg(0.05), and a
    /// negative ratio lowers it. The log line is built from the value before the add.
    /// </summary>
    public void ChangeDmg(float ratio)
    {
        Debug.Log("<color=magenta>[修改器]伤害倍率 "+dmgRatio.ToPercentage()+"->"+(dmgRatio+ratio).ToPercentage()+"</color>");
        dmgRatio+=ratio;
    }
    /// <summary>
    /// Integer fields take integer deltas, and nothing here clamps them, so def and projectNum can
    /// go below 0.
    /// </summary>
    public void ChangeDef(int dataValue)
    {
        Debug.Log("<color=magenta>[修改器]防御 "+def+"->"+(def+dataValue)+"</color>");
        def += dataValue;
    }

    public void ChangeMaxHP(float ratio)
    {
        Debug.Log("<color=magenta>[修改器]最大生命 "+maxHPRatio.ToPercentage()+"->"+(maxHPRatio+ratio).ToPercentage()+"</color>");
        maxHPRatio += ratio;
    }
    public void ChangeEXP(float ratio)
    {
        Debug.Log("<color=magenta>[修改器] 经验倍率 "+expRatio.ToPercentage()+"->"+(expRatio+ratio).ToPercentage()+"</color>");
        expRatio+=ratio;
    }
    public void ChangeProjNum(int dataValue)
    {
        Debug.Log("<color=magenta>[修改器]弹道数量 "+projectNum+"->"+(projectNum+dataValue)+"</color>");
        projectNum += dataValue;
    }
    /// <summary>
    /// recover is a flat amount, not a ratio, so it is logged without percentage formatting.
    /// </summary>
    public void ChangeRecover(float dataValue)
    {
        Debug.Log("<color=magenta>[修改器]恢复 "+recover+"->"+(recover+dataValue)+"</color>");
        recover+=dataValue;
    }
    public void ChangeRange(float ratio)
    {
        Debug.Log("<color=magenta>[修改器]范围 "+rangeRatio.ToPercentage()+"->"+(rangeRatio+ratio).ToPercentage()+"</color>");
        rangeRatio += ratio;
    }
    public void ChangeProjSpd(float ratio)
    {
        Debug.Log("<color=magenta>[修改器]弹道速度 "+projectileSpdRatio.ToPercentage()+"->"+(projectileSpdRatio+ratio).ToPercentage()+"</color>");
        projectileSpdRatio += ratio;

    }
    public void ChangeProjDur(float ratio)
    {
        Debug.Log("<color=magenta>[修改器]弹道持续 "+projectileDurRatio.ToPercentage()+"->"+(projectileDurRatio+ratio).ToPercentage()+"</color>");
        projectileDurRatio+=ratio;
    }
    /// <summary>
    /// cdrRatio is summed like the other fields; no upper limit is kept here.
    /// </summary>
    public void ChangeCDR(float ratio)
    {
        Debug.Log("<color=magenta>[修改器]冷却 "+cdrRatio.ToPercentage()+"->"+(cdrRatio+ratio).ToPercentage()+"</color>");
        cdrRatio += ratio;
    }
    public void ChangePickRange(float ratio)
    {
        Debug.Log("<color=magenta>[修改器]拾取范围 "+pickRangeRatio.ToPercentage()+"->"+(pickRangeRatio+ratio).ToPercentage()+"</color>");
        pickRangeRatio += ratio;
    }
    public void ChangeMS(float ratio)
    {
        Debug.Log("<color=magenta>[修改器]移动速度 "+msRatio.ToPercentage()+"->"+(msRatio+ratio).ToPercentage()+"</color>");
        msRatio += ratio;
    }
    public void ChangeCoin(float ratio)
    {
        Debug.Log("<color=magenta>[修改器]金币获取 "+coinRatio.ToPercentage()+"->"+(coinRatio+ratio).ToPercentage()+"</color>");
        coinRatio += ratio;
    }
    
    
    #endregion
}
