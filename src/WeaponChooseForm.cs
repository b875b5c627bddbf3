/*
 * Level-up panel offering three choices from FunctionScript.GetWeaponChooseItems. Opening fills
 * the cards, shows the player's attributes and pauses the game under one reason string; the same
 * string is used to unpause on close or destroy. Cards come from a pool that grows by index, and
 * each clone closes this form when chosen.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using DG.Tweening;

public class WeaponChooseForm : UIBase {

    public AttributePack attriPack;
    public SingleWeapon weaponTemplate;
    public Transform contentParent;
    

    /// <summary>
    /// 初始化
    /// </summary>
    public override void Init()
    {
        base.Init();
        AllExtension.SetActive_Check(weaponTemplate.gameObject, false);


    }
    #region 物品池
    private List<SingleWeapon> itemPool = new List<SingleWeapon>();
    private SingleWeapon GetWeapon(int index)
    {
        if (index < itemPool.Count)
        {
            itemPool[index].gameObject.SetActive(true);
            return itemPool[index];
        }
        else
        {
            SingleWeapon weapon = Instantiate(weaponTemplate, contentParent);
            weapon.gameObject.name = "Weapon" + index;
            // Runs before the card's own action, so the form closes and unpauses first.
            weapon.onClickAct = delegate {

                OnClose();
            };
            itemPool.Add(weapon);
            weapon.gameObject.SetActive(true);
            return weapon;
        }
    }

    

    #endregion
    public override void OnOpen(object userData)
    {
        base.OnOpen(userData);
        ShowAllWeapon();
        attriPack.ShowAttri(Player.instance.info ,true);
        StopAllCoroutines();
        StartCoroutine(ShowAnim());
        Singleton<GameManager>.Instance.PauseGame(true, "升级界面");
    }

    IEnumerator ShowAnim()
    {
        attriPack.ResetAttributeAnim();
        foreach (var item in itemPool)
        {
            item.ShowAnim();
            // Realtime waits keep the stagger running while the game is paused.
            yield return new WaitForSecondsRealtime(0.1f);
        }
        attriPack.AttributeAnim();
    }

    void ShowAllWeapon()
    {
        var items = FunctionScript.GetWeaponChooseItems(3, true);

        int count = 0;
        foreach (var item in items)
        {
            SingleWeapon weapon = GetWeapon(count);
            if (item.isWeapon) weapon.SetWeapon(item.id);
            else
                weapon.SetPassive(item.id);
            // Hidden here so ShowAnim fades it in from zero alpha.
            weapon.ResetAnim();
            count++;
        }
    }

    public override void OnClose(object userData = null)
    {
        base.OnClose(userData);
        Singleton<GameManager>.Instance.PauseGame(false, "升级界面");
        // Plays sound 14 on top of the base close sound.
        FunctionScript.PlaySAM(14);
    }
    public override void OnDestroy()
    {
        base.OnDestroy();
        // Unpausing here keeps a destroyed form, for instance one removed by UImanager.Clear, from
        // leaving the pause in place.
        Singleton<GameManager>.Instance.PauseGame(false, "升级界面");
    }
}
