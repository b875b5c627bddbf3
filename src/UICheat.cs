/*
 * Debug panel that F2 toggles when gameConfig.isCheatToolAllowed is set. It lists weapon ids and
 * passive types, and its buttons push numbers typed into the input fields into the player, the
 * enemy spawner and the saved game data. The handlers read the fields with int.Parse, so empty or
 * non-numeric text throws FormatException and the action is not applied.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class UICheat : MonoBehaviour
{
    /// <summary>
    /// Looked up through GameManager on every access rather than cached.
    /// </summary>
    GameData gd => GameManager.Instance.gd;
    public Transform panel;
    public Text weaponChart;
    public Text passChart;
    /// <summary>
    /// Set once the charts are built, so OpenPanel does not build them again.
    /// </summary>
    private bool isShowWeaponAndPassiveTxt;
    public InputField levelUpWeaponInputField;
    public InputField levelUpPassiveInputField;
    public InputField timeInputField;
    public InputField equipWeaponInputField;
    public InputField moneyField;
    public InputField mijiInputField;
    public InputField charIndexInputField;
    public InputField aheadMin;//快进多少分钟

    void Start()
    {
        // The panel starts hidden, but the charts are still filled up front.
        panel.gameObject.SetActive_Check(false);
        ShowWeaponInfos();
    }
    void ShowWeaponInfos()
    {
        isShowWeaponAndPassiveTxt = true;
        string str = "";
        foreach(var item in DBase.AllWeapons)
        {
            str += $"{item.Value.id}: {item.Value.name}\n";
        }
        weaponChart.text = str;
        str = "";
        // Each passive type shows the name of its first entry, so every list in AllPassiveByType
        // needs at least one element.
        foreach(var item in DBase.AllPassiveByType)
        {
            str += $"{item.Key}: {item.Value[0].name}\n";
        }
        passChart.text = str;
    }
    void Update()
    {
        // The permission is checked only when F2 is pressed. Pressing F2 again closes an open
        // panel.
        if(Input.GetKeyDown(KeyCode.F2))
        {
            if(GameManager.Instance.gameConfig.isCheatToolAllowed == false)
                return;
                
            if(panel.gameObject.activeSelf)
            {
                panel.gameObject.SetActive(false);
            }
            else {
                OpenPanel();
            }
        }
    }
    public void OpenPanel()
    {
        if(isShowWeaponAndPassiveTxt == false)
        {
            ShowWeaponInfos();
        }
        panel.gameObject.SetActive_Check(true);
    }
    public void FromBattleToMainScene()//回战斗大厅
    {
        GameManager.Instance.ChangeScene(false);
    }
    public void EquipWeapon()
    {
        Player.instance.EquipWeapon(int.Parse(equipWeaponInputField.text));
    }
    public void LevelUpPassive()
    {
        Player.instance.LevelUpPassive(int.Parse(levelUpPassiveInputField.text));
        // OnGetEXP is raised with null args after the passive levels up.
        EventManager.OnSendEvent(EventCode.OnGetEXP, null);
    }
    public void SetTime()
    {
        EnemySpawner.instance.min = int.Parse(timeInputField.text);
        EnemySpawner.instance.SetSpawnInfo();
    }
    public void PlayerLevelUp()
    {
        Player.instance.LevelUp();
    }
    public void ResetPlayerTo()
    {
        GameDataChanger.SetCurrentRole(int.Parse(charIndexInputField.text));
        Player.instance.SetPlayer();
    }
    public void ChangeMoney()
    {
        GameDataChanger.ChangeGold(int.Parse(moneyField.text),"作弊器", false, true);
    }
    public void StudyMiji()
    {
        GameDataChanger.StudyMiji(int.Parse(mijiInputField.text));
    }
    public void UnlockAllChar()
    {
        foreach (var id in DBase.AllRoles.Keys)
        {
            GameDataChanger.UnlockRole(id);//解锁所有角色
        }
    }
    public void OpenLootBox()//开大礼包
    {
        Player.instance.OpenAnLootBox();
    }
    public void FastfawardAllEventMin()
    {
        string str = "";
        int minutes = int.Parse(aheadMin.text);
        // Loops over a copy of the events and looks each one up again in the live table by its
        // key.
        var eventsCopy = new Dictionary<string, FixTimeEvent>();
        foreach(var eventKv in gd.baseInfo.impromptuEvents)//eventKv.key -> eventstr
            eventsCopy.Add(eventKv.Key, eventKv.Value);
        foreach(var eventKv in eventsCopy)//eventKv.key -> eventstr
        {
            //执行
            var tmpEvent = gd.baseInfo.impromptuEvents[eventKv.Key];
            // Subtracting moves the trigger earlier. With aheadMin at 30, an event due in 45
            // minutes becomes due in 15; a negative number moves it later. The TimeSpan accepts
            // minute counts above 59.
            tmpEvent.dl_TriggerTime = tmpEvent.dl_TriggerTime.Subtract(new TimeSpan(0, minutes,0));
            // SetStr is called after the new time is set and before dl_TriggerTime_Str is read for
            // the log.
            tmpEvent.SetStr();
            str += "即兴事件" + eventKv.Key + "的触发时间改为" + tmpEvent.dl_TriggerTime_Str + '\n';
        }
        Debug.Log(str);
    }

    public void TestAD()
    {
        GameManager gm = GameManager.Instance;
        // The reason is keyed with Property_reason, and WatchAD receives null as its first
        // argument.
        var jsonOb = new Dictionary<string, object>();
        jsonOb.Add(UserAnalyticsSystem.Property_reason, "作弊器");
        gm.WatchAD(null, jsonOb);
    }
    public void PrintGD()
    {
        gd.PrintGD();
    }
}
