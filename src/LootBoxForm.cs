/*
 * Runs the loot box popup: opening it pauses the game, picks three rewards and rolls a coin
 * amount, and claiming pays the coins and applies the queued reward actions. An optional ad
 * triples the coins and queues the two extra rewards as well. LootItem fills one reward card from
 * the player's current weapon or passive state. ShowWeapons stores the rewards in pickedWeapons
 * and finalAct, and OnClickClaim and the ad callback read them later, so ShowWeapons must run
 * before either button handler.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class LootBoxForm : UIBase
{
    [Serializable]
    public class LootItem
    {
        public Text titleTxt;
        public Image iconImg;
        public Text effectTxt;
        public Text levelTxt;


        /// <summary>
        /// For an owned weapon the stored level is 1-based, so level 3 reads row 2 of its
        /// AllWLevels list. An unowned weapon shows its base description and the new-item label
        /// instead of a level.
        /// </summary>
        public void SetWeapon(int weaponIndex)
        {
            var currentWeapons = Player.instance.equipedWeapon;
            if (currentWeapons.ContainsKey(weaponIndex))
            {
                var nowLevelInfo = DBase.AllWLevels[weaponIndex][currentWeapons[weaponIndex].level - 1];
                titleTxt.text = DBase.AllWeapons[weaponIndex].name;
                effectTxt.text = nowLevelInfo.des;
                levelTxt.text = $"等级: {nowLevelInfo.level}";
            }
            else
            {
                var weaponInfo = DBase.AllWeapons[weaponIndex];
                titleTxt.text = weaponInfo.name;
                effectTxt.text = weaponInfo.des;
                levelTxt.text = "新";
            }

            iconImg.sprite = ResourceManager.LoadFromResource<Sprite>(LoadedResourceType.WeaponIcon,
                DBase.AllWeapons[weaponIndex].name);
        }

        /// <summary>
        /// Unlike SetWeapon, the owned value indexes AllPassiveByType directly, with no minus one,
        /// and an unowned passive shows entry 0. The icon always comes from entry 0's name, so it
        /// stays the same across levels.
        /// </summary>
        public void SetPassive(int passiveIndex)
        {
            var currentPassives = Player.instance.equipedPassive;
            PassiveInfo nowPassiveInfo;
            if (currentPassives.ContainsKey(passiveIndex))
            {
                nowPassiveInfo = DBase.AllPassiveByType[passiveIndex][currentPassives[passiveIndex]];
                levelTxt.text = $"等级: {nowPassiveInfo.level}";
            }
            else
            {
                nowPassiveInfo = DBase.AllPassiveByType[passiveIndex][0];
                levelTxt.text = "新";
            }

            titleTxt.text = nowPassiveInfo.name;
            effectTxt.text = nowPassiveInfo.des;
            iconImg.sprite = ResourceManager.LoadFromResource<Sprite>(LoadedResourceType.WeaponIcon,
                DBase.AllPassiveByType[passiveIndex][0].name);
        }
    }

    public LootItem mustItem;
    public Text coinTxt;
    public Image[] adItemImg;
    private List<WeaponChooseArgs> pickedWeapons = new List<WeaponChooseArgs>();
    private Action finalAct;
    private int coinValue;
    private int moneyCache;
    public AnimatorCallBack callBack;
    private bool isLevelUp;
    public Animator animator;

    public Transform levelUpBtn;

    protected override int openSound { get; } = 9;

    public override void Init()
    {
        base.Init();

        callBack.callBackAct = () => { FunctionScript.PlaySAM(31); };
    }

    public override void OnOpen(object userData)
    {
        base.OnOpen(userData);

        // The reason string pairs with the same string in OnClose and OnDestroy, which release
        // this pause.
        Singleton<GameManager>.Instance.PauseGame(true, "宝箱界面");
        ShowWeapons();
        var coin = DBase.SValue.lootBoxRewardCoin.GetNumberFromRange();
        Singleton<Sound>.Instance.FadeMusic(false);

        // The rolled number passes through FunctionScript.GetCoin, and the result is the amount
        // both shown and paid on claim.
        coinValue = FunctionScript.GetCoin(coin);
        coinTxt.text = coinValue.ToString();

        // The upgrade button shows only when the flag is set, and the flag is then inverted, so
        // the button appears on every other box: false, true, false, and so on.
        levelUpBtn.gameObject.SetActive(gd.tData.isEnhancedBox);
        if (gd.tData.isEnhancedBox)
        {
            var values = new Dictionary<string, object>();
            values.Add(UserAnalyticsSystem.Property_reason, "升级宝箱");
            UserAnalyticsSystem.Event(UserAnalyticsSystem.Event_showAD, values);
        }

        gd.tData.isEnhancedBox = !gd.tData.isEnhancedBox;
        isLevelUp = false;
    }

    /// <summary>
    /// Expects at least three picks. Entry 0 is the guaranteed reward shown on mustItem. Entries 1
    /// and 2 only get icons in the first two adItemImg slots and are granted only after the ad.
    /// </summary>
    private void ShowWeapons()
    {
        pickedWeapons = FunctionScript.GetWeaponChooseItems(3, false);

        var index = 0;
        var pickOne = pickedWeapons[0];

        // Copied into its own local so the closures capture this id. pickOne is reassigned in the
        // loop below, and capturing it would grant the last picked item instead.
        var weaponIndex = pickOne.id;
        if (pickOne.isWeapon)
        {
            mustItem.SetWeapon(pickOne.id);
            finalAct = () => { Player.instance.EquipWeapon(weaponIndex); };
        }
        else
        {
            mustItem.SetPassive(pickOne.id);
            finalAct = () => { Player.instance.LevelUpPassive(weaponIndex); };
        }

        index++;

        for (var i = 0; i < 2; i++)
        {
            pickOne = pickedWeapons[index];
            // Passive icons use the name of the passive's first entry, as in LootItem.SetPassive.
            adItemImg[i].sprite = ResourceManager.LoadFromResource<Sprite>(LoadedResourceType.WeaponIcon,
                pickOne.isWeapon
                    ? DBase.AllWeapons[pickOne.id].name
                    : DBase.AllPassiveByType[pickOne.id][0].name);
            index++;
        }
    }

    public void OnClickClaim()
    {
        // Closing first unpauses the game and fades the music back in before the reward is
        // granted.
        OnClose();
        GameDataChanger.ChangeGold(coinValue, "宝箱", false, true);
        Player.instance.lootCoins += coinValue;
        var values = new Dictionary<string, object>();
        values.Add(UserAnalyticsSystem.Property_id, pickedWeapons[0].id);
        // The level is looked up in equipedWeapon and reported as 0 when that id is not equipped.
        values.Add(UserAnalyticsSystem.Property_level,
            Player.instance.equipedWeapon.ContainsKey(pickedWeapons[0].id)
                ? Player.instance.equipedWeapon[pickedWeapons[0].id].level
                : 0);
        values.Add(UserAnalyticsSystem.Property_coin, coinValue);
        UserAnalyticsSystem.Event(UserAnalyticsSystem.Event_NormalBox, values);

        // Without the ad this grants only the first pick; after a successful ad it also grants
        // picks 1 and 2, in that order.
        finalAct?.Invoke();
    }

    public void OnClickADBtn()
    {
        // Keeps the pre-ad amount as the tween's start value.
        moneyCache = coinValue;
        var main = Singleton<GameManager>.Instance;
        // Runs only if WatchAD calls it back. It triples the coins and queues the extra rewards,
        // but nothing is granted until OnClickClaim.
        Action changeCoin = () =>
        {
            // For example, 40 coins becomes 120, and the label counts up from 40 to 120 over one
            // second.
            coinValue *= 3;
            DOTween.To(() => moneyCache, x => moneyCache = x, coinValue, 1).OnUpdate(() =>
            {
                coinTxt.text = moneyCache.ToString();
            }).OnComplete(() =>
            {
                coinTxt.text = coinValue.ToString();
            }).SetUpdate(true);
            animator.SetTrigger("LevelUpBox");
            isLevelUp = true;
            Player.instance.boxLevelTimes++;
            for (var i = 1; i < pickedWeapons.Count; i++)
            {
                var pickOne = pickedWeapons[i];

                // Declared inside the loop so each appended closure keeps its own id.
                var wID = pickOne.id;
                if (pickOne.isWeapon)
                {
                    finalAct += () => { Player.instance.EquipWeapon(wID); };
                }
                else
                {
                    finalAct += () => { Player.instance.LevelUpPassive(wID); };
                }
            }
            var values = new Dictionary<string, object>();
            // Reads indexes 1 and 2 directly, so this also needs three picks.
            values.Add(UserAnalyticsSystem.Property_id, pickedWeapons[1].id);
            values.Add(UserAnalyticsSystem.Property_level,
                Player.instance.equipedWeapon.ContainsKey(pickedWeapons[1].id)
                    ? Player.instance.equipedWeapon[pickedWeapons[1].id].level
                    : 0);
            values.Add(UserAnalyticsSystem.Property_id2, pickedWeapons[2].id);
            values.Add(UserAnalyticsSystem.Property_level2,
                Player.instance.equipedWeapon.ContainsKey(pickedWeapons[2].id)
                    ? Player.instance.equipedWeapon[pickedWeapons[2].id].level
                    : 0);
            values.Add(UserAnalyticsSystem.Property_coin, coinValue);
            UserAnalyticsSystem.Event(UserAnalyticsSystem.Event_SuperBox, values);
        };
        var values = new Dictionary<string, object>();
        values.Add(UserAnalyticsSystem.Property_reason, "升级宝箱");
        main.WatchAD(changeCoin,values);
    }

    public override void OnClose(object userData = null)
    {
        base.OnClose(userData);
        // Uses the same reason string as OnOpen to release that pause.
        Singleton<GameManager>.Instance.PauseGame(false, "宝箱界面");
        Singleton<Sound>.Instance.FadeMusic(true);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        // Releases the pause again for the case where the form is destroyed without OnClose.
        Singleton<GameManager>.Instance.PauseGame(false, "宝箱界面");
    }
}
