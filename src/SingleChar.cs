/*
 * Character-select slot: ShowChar fills it from a role id, UpdateChooseStat redraws the frame,
 * check and lock against the current character and the unlocked list, and clicks pass the slot to
 * onClickAct.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class SingleChar : MonoBehaviour
{
    [HideInInspector] public int myChar;

    public Image frameImg;
    public Image checkImg;
    public Image lockImg;
    public Image protraitImg;
    public Button btn;
    public Action<SingleChar> onClickAct;

    /// <summary>
    /// Re-read on each access, so after currentUseChar changes, calling UpdateChooseStat on each
    /// slot moves the highlight.
    /// </summary>
    private bool isChosen => myChar == Singleton<GameManager>.Instance.gd.baseInfo.currentUseChar;
    public void ShowChar(int roleId)
    {
        // A roleId of 0 marks an empty slot: the button is disabled and no data is looked up.
        if (roleId != 0)
        {
            checkImg.enabled = btn.interactable = protraitImg.enabled = true;
            myChar = roleId;
            RoleInfo roleInfo = DBase.AllRoles[roleId];
            // Runs after myChar is set because isChosen and the lock check read it.
            UpdateChooseStat();
            protraitImg.sprite = ResourceManager.LoadFromResource<Sprite>(LoadedResourceType.Icon, roleInfo.name);
        }
        else
        {
            checkImg.enabled = btn.interactable = protraitImg.enabled = false;
        }
    }
    //这个函数可以在选择角色界面随时调用，以更改现阶段的外观
    public void UpdateChooseStat()
    {
        frameImg.sprite = ResourceManager.LoadFromResource<Sprite>(LoadedResourceType.Icon, isChosen ? "物品框_3_选中" : "物品框_3");
        checkImg.enabled = isChosen;
        // The lock shows when myChar is missing from unlockChars.
        lockImg.gameObject.SetActive_Check(!Singleton<GameManager>.Instance.gd.baseInfo.unlockChars.Contains(myChar));
    }
    public void OnClickChar()
    {
        FunctionScript.PlaySAM(1);
        onClickAct?.Invoke(this);
    }
}
