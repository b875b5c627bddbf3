/*
 * Holds the game's live data and the operations that change it. GameData groups persistent
 * progress and a persistent modifier, both written to the save, with per-session TempData; Init
 * builds defaults and LoadData swaps in a loaded record. GameDataChanger is the static route for
 * gold, trait, role and unlock changes. Each of these reads GameManager.Instance.gd, logs, and
 * sends UI or analytics events, and trait changes also apply a modifier. FixTimeEvent keeps a
 * deadline together with a string copy for saving.
 */
using System;
using System.Collections.Generic;
using DefaultNamespace;

using UnityEngine;

public class GameData{

    public BaseInfo baseInfo = new BaseInfo();
    public DataModifier modifier = new DataModifier();
    public TempData tData = new TempData();
    public int Money => baseInfo.gold;
    /// <summary>
    /// Seconds since startTime plus the stored totalTime in minutes times 60: with totalTime 2.5
    /// and 30 s elapsed, 150 + 30 gives 180.
    /// </summary>
    public int PlayTime => Mathf.RoundToInt((float) DateTime.UtcNow.Subtract(tData.startTime).TotalSeconds + baseInfo.totalTime * 60);

    public void Init()
    {
        baseInfo = new BaseInfo();
        baseInfo.Init();
        modifier = new DataModifier();
    }
    /// <summary>
    /// Takes the loaded objects themselves and leaves tData as it is.
    /// </summary>
    public void LoadData(SavedData d)
    {
        baseInfo = d.baseInfo;
        modifier = d.modifier;
    }
    
    
    public void PrintGD()
    {
        var s = "-------------基本信息---------------\n";
        s += $"当前金币{baseInfo.gold}\t";
        s += $"当前选择的角色{baseInfo.currentUseChar}\n";
        s += "解锁的角色:";
        baseInfo.unlockChars.ForEach(x=>s+=x+",");
        s += "\n";
        
        
        s += "-------------常驻增益信息---------------\n";
        s+=modifier.Print();
        s += "-------------临时增益信息---------------\n";
        s+=tData.modifer.Print();
        Debug.Log(s);
    }
    
}

public static class GameDataChanger
{
    private static GameData gd
    {
        get=>GameManager.Instance.gd;
        set => gd = value;
    }
    public static void ChangeGold(int changedValue, string source,bool isMute=false,bool soundPurchase=true)
    {
        
        BaseInfo g = gd.baseInfo;
        // Gold never drops below 0: 50 gold with a change of -80 becomes 0.
        int newGold = Mathf.Clamp(g.gold+changedValue,0,Int32.MaxValue);
        Debug.Log($"<color=cyan>金钱 {g.gold}->{newGold}</color>");
        g.gold = newGold;
        if (!isMute)
        {
            // The sound plays only when the change is unmuted, soundPurchase is set and the change
            // is zero or a spend; the UI event is sent in every case.
            if(soundPurchase&&changedValue<=0)FunctionScript.PlaySAM(6);
        }
        EventManager.OnSendEvent(EventCode.UpdateGold_UI, true);
    }

    public static void StudyMiji(int traitType)
    {
        // Trace: an unknown trait gets level 1 and applies entry 0. At a level L below the entry
        // count, it applies entry L and moves to L+1, so with 3 entries level 1 applies entry 1
        // and becomes 2. At level 3 it logs and returns without applying anything.
        TraitInfo info = DBase.allTraitByType[traitType][0];
        if (gd.baseInfo.traitLevel.ContainsKey(traitType))
        {
            if (gd.baseInfo.traitLevel[traitType] >= DBase.allTraitByType[traitType].Count)
            {
                Debug.Log("满级了");
                return;
            }
            info = DBase.allTraitByType[traitType][gd.baseInfo.traitLevel[traitType]];
            gd.baseInfo.traitLevel[traitType]++;
        }
        else
            gd.baseInfo.traitLevel.Add(traitType,1);
        Debug.Log($"<color=cyan>{DBase.allTraitByType[traitType][0].talentName}升级, 目前等级{gd.baseInfo.traitLevel[traitType]}</color>");
        
        Dictionary<string, object> e_kv=new Dictionary<string, object>();
        e_kv.Add(UserAnalyticsSystem.Property_id,DBase.allTraitByType[traitType][0].id);
        e_kv.Add(UserAnalyticsSystem.Property_level,gd.baseInfo.traitLevel[traitType]);
        e_kv.Add(UserAnalyticsSystem.Property_target,DBase.allTraitByType[traitType][0].talentName);
        UserAnalyticsSystem.Event(UserAnalyticsSystem.Event_UnlockTrait, e_kv,false);
        
        // Each call applies one entry's talentProNum through the function modifier registered for
        // that entry's AttriType.
        DBase.allFuncModifiers[info.AttriType].Execute(new ModifierArgs(info.talentProNum, false));
    }

    public static void SetCurrentRole(int id)
    {
        // Both names are read before switching, so the current id and the new id must both be in
        // DBase.AllRoles.
        Debug.Log("<color=cyan>当前选择角色 "+DBase.AllRoles[gd.baseInfo.currentUseChar].name+"->"+DBase.AllRoles[id].name+"</color>");
        gd.baseInfo.currentUseChar = id;
        
        EventManager.OnSendEvent(EventCode.UpdateProptrait_UI, null);
        
        //选择角色
        Dictionary<string, object> e_kv=new Dictionary<string, object>();
        e_kv.Add(UserAnalyticsSystem.Property_target,DBase.AllRoles[id].name);
        UserAnalyticsSystem.Event(UserAnalyticsSystem.Event_SelectRole, e_kv,false);
        
        FunctionScript.PlaySAM(5);
    }
    
    /// <summary>
    /// 通过广告等方式解锁角色
    /// </summary>
    /// <param name="id"></param>
    public static void UnlockRole(int id)
    {
        // An id that is already unlocked returns before any logging or analytics, so repeated
        // unlocks add nothing.
        if (gd.baseInfo.unlockChars.Contains(id))
            return;
        Debug.Log($"<color=cyan>解锁角色{DBase.AllRoles[id].name}</color>");
        gd.baseInfo.unlockChars.Add(id);
        
        //解锁角色
        Dictionary<string, object> e_kv=new Dictionary<string, object>();
        e_kv.Add(UserAnalyticsSystem.Property_target,DBase.AllRoles[id].name);
        UserAnalyticsSystem.Event(UserAnalyticsSystem.Event_UnlockRole, e_kv,false);
    }
    
}

[Serializable]
public class FixTimeEvent
{
    public string title;
    /// <summary>
    /// dl_TriggerTime is the live value, and the string copy is what gets saved. SetStr runs in the
    /// constructor, and SetDateTime must be called after loading to rebuild the DateTime from the
    /// string.
    /// </summary>
    public DateTime dl_TriggerTime;
    /// <summary>
    /// DateTime的序列化方法里不能反序列化，只能换这种方式
    /// </summary>
    
    public string dl_TriggerTime_Str;
    public int para1;

    public FixTimeEvent(string title, DateTime dlTriggerTime)
    {
        this.title = title;
        this.dl_TriggerTime = dlTriggerTime;
        SetStr();
    }

    public void SetStr()
    {
        dl_TriggerTime_Str = dl_TriggerTime.ToString();
    }
    public void SetDateTime()
    {
        dl_TriggerTime = DateTime.Parse(dl_TriggerTime_Str);
    }

}
