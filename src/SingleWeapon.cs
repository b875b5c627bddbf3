/*
 * Level-up choice card for either a weapon or a passive. SetWeapon or SetPassive fills the title,
 * effect, level and icon from DBase using the player's current holdings and stores a click action
 * that equips the weapon or levels the passive. OnClickChooseBtn logs the choice, runs the owner's
 * onClickAct, then that stored action.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class SingleWeapon : MonoBehaviour
{
    public CanvasGroup cg;
    public Image iconImg;
    public Text titleTxt;
    public Text effectTxt;
    public Text levelTxt;

    int level;//记录生成的是什么等级，是从0开始的，即0代表没有等级

    /// <summary>
    /// 生成武器的信息
    /// </summary>
    /// <param name="weaponIndex"></param>
    public void SetWeapon(int weaponIndex)
    {
        var map = Player.instance.equipedWeapon;
        if (map.ContainsKey(weaponIndex))
        {
            // Equipped levels start at 1 while the list is 0-based, so an equipped level 2 reads
            // AllWLevels[weaponIndex][1].
            WeaponLevelInfo levelInfo = DBase.AllWLevels[weaponIndex][map[weaponIndex].level - 1];
            titleTxt.text = DBase.AllWeapons[weaponIndex].name;
            //按照已获得武器的最高级的等级显示
            effectTxt.text = levelInfo.des;
            levelTxt.text = $"等级: {levelInfo.level}";
            level = levelInfo.level;
            mID = weaponIndex;
        }
        else//没有的话就显示0级
        {
            var info = DBase.AllWeapons[weaponIndex];
            titleTxt.text = info.name;
            effectTxt.text = info.des;
            levelTxt.text = "新";
            level = 0;
            mID = weaponIndex;
        }
        //icon将与名字相同
        iconImg.sprite = ResourceManager.LoadFromResource<Sprite>(LoadedResourceType.WeaponIcon, DBase.AllWeapons[weaponIndex].name);
        onClickAct_Temp = () => Player.instance.EquipWeapon(weaponIndex);
    }
    /// <summary>
    /// 生成被动的信息
    /// </summary>
    /// <param name="passiveIndex"></param>
    public void SetPassive(int passiveIndex)
    {
        var passiveMap = Player.instance.equipedPassive;
        var weaponMap = Player.instance.equipedWeapon;
        PassiveInfo info;
        if (passiveMap.ContainsKey(passiveIndex))
        {
            // Here the stored value indexes the list directly, with no minus one.
            info = DBase.AllPassiveByType[passiveIndex][passiveMap[passiveIndex]];
            levelTxt.text = $"等级: {info.level}";
            level = info.level;
            // mID takes the passive entry's id, whereas weapons record the index.
            mID = info.id;
        }
        else//没有的话就显示0级
        {
            info = DBase.AllPassiveByType[passiveIndex][0];
            levelTxt.text = "新";
            level = 0;
            mID = info.id;
        }
        onClickAct_Temp = () => Player.instance.LevelUpPassive(passiveIndex);
        
        titleTxt.text = info.name;
        // The icon comes from the first entry's name, so all levels share one icon.
        iconImg.sprite = ResourceManager.LoadFromResource<Sprite>(LoadedResourceType.WeaponIcon, DBase.AllPassiveByType[passiveIndex][0].name);
       
        effectTxt.text = info.des;
    }
    public void ShowAnim()
    {
        transform.localScale = Vector3.one * 0.5f;
        // SetUpdate(true) makes the tweens ignore time scale, so they play while WeaponChooseForm
        // has the game paused.
        transform.DOScale(1f, 0.5f).SetUpdate(true);
        cg.DOFade(1f, 0.5f).SetUpdate(true);

    }
    public void ResetAnim()
    {
        cg.DOKill();
        transform.DOKill();
        // Leaves the card transparent until ShowAnim fades it in.
        cg.alpha = 0;
    }

    public Action onClickAct;
    private Action onClickAct_Temp;

    public void OnClickChooseBtn()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        // The event reads mID, level and the title before either action runs.
        data.Add(UserAnalyticsSystem.Property_id, mID);
        data.Add(UserAnalyticsSystem.Property_level, level);
        data.Add(UserAnalyticsSystem.Property_target, titleTxt.text);
        UserAnalyticsSystem.Event(UserAnalyticsSystem.Event_LevelChoise, data, false);
        // onClickAct runs first; in WeaponChooseForm it closes the form and unpauses before the
        // weapon or passive change.
        onClickAct?.Invoke();
        onClickAct_Temp?.Invoke();
    }
    int mID;
}
