/*
 * Talent page: one SingleTrait card per key of DBase.allTraitByType, kept in a pool indexed by
 * position. Opening logs a page event, hides the unlock effect, fills and hides all cards, then
 * fades them in one by one; a card purchase calls back to redraw every card and play the effect.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class TraitForm : UIBase
{
    public SingleTrait traitTemplate;
    public Transform contentParent;
    public UIParticleSystem unlockVFX;

    public override void OnOpen(object userData)
    {
        base.OnOpen(userData);
        UserAnalyticsSystem.Event(UserAnalyticsSystem.Event_TraitPage);
        AllExtension.SetActive_Check(unlockVFX.gameObject, false);
        ShowAllTrait();
        StopAllCoroutines();
        StartCoroutine(ShowAnim());
    }
    public override void OnClose(object userData = null)
    {
        base.OnClose(userData);
        AllExtension.SetActive_Check(unlockVFX.gameObject, false);
    }
    public override void Init()
    {
        base.Init();
        AllExtension.SetActive_Check(traitTemplate.gameObject, false);
        AllExtension.SetActive_Check(unlockVFX.gameObject, false);

    }
    #region 物品池
    private List<SingleTrait> itemPool = new List<SingleTrait>();
    private SingleTrait GetTrait(int index)
    {
        // Index i reuses the i-th pooled card; otherwise a new clone is made, so the pool only
        // grows.
        if (index < itemPool.Count)
        {
            itemPool[index].gameObject.SetActive(true);
            return itemPool[index];
        }
        else
        {
            SingleTrait trait = Instantiate(traitTemplate, contentParent);
            trait.gameObject.name = "Trait" + index;
            itemPool.Add(trait);
            trait.gameObject.SetActive(true);
            return trait;
        }
    }
    #endregion
    private IEnumerator ShowAnim()
    {
        foreach (var item in itemPool)
        {
            item.ShowAnim();
            // Scaled-time wait of 0.1 seconds between cards, so the fifth starts 0.4 seconds after
            // the first.
            yield return new WaitForSeconds(0.1f);
        }
    }

    public void ShowAllTrait(bool isAnim = true)
    {
        int count = 0;
        foreach (var item in DBase.allTraitByType.Keys)
        {
            SingleTrait trait = GetTrait(count);
            trait.Show(item);
            // Reset sets alpha to 0 so the ShowAnim coroutine can fade the card in; purchases pass
            // false to keep cards visible.
            if (isAnim) trait.ResetAnim();
            count++;
        }
    }

    public void ShowUnlockVFX(Vector3 transformPosition)
    {
        unlockVFX.transform.position = transformPosition;
        // Turning it off first makes the effect object re-enable even when it is already active.
        AllExtension.SetActive_Check(unlockVFX.gameObject, false);
        AllExtension.SetActive_Check(unlockVFX.gameObject, true);
    }

    protected override int openSound => 2;
}
