/*
 * Challenge page listing five map cards, pooled by index. Card 0 is set unlocked and cards 1 to 4
 * locked. On each open it logs the challenge-page analytics event, resets and refreshes the cards,
 * then plays each card's show animation in pool order, 0.1s apart.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MapChooseForm : UIBase
{
    List<SingleMap> itemPool = new List<SingleMap>();

    public SingleMap MapTemplate;

    public Transform contentParent;

    protected override int openSound => 4;

    public override void Init()
    {
        base.Init();

        MapTemplate.gameObject.SetActive_Check(false);
    }

    SingleMap GetMap(int index)
    {
        // Existing cards are re-activated and reused; missing ones are cloned from the hidden
        // template.
        if (index < itemPool.Count)
        {
            itemPool[index].gameObject.SetActive(true);
            return itemPool[index];
        }
        else
        {
            var box = Instantiate(MapTemplate, contentParent);
            box.gameObject.name = $"Map{index}";
            itemPool.Add(box);
            box.gameObject.SetActive(true);

            return box;
        }
    }

    public override void OnOpen(object userData)
    {
        base.OnOpen(userData);

        UserAnalyticsSystem.Event(UserAnalyticsSystem.Event_ChanllengePage);
        ShowAllMap();

        // Restarts the staggered animation, so reopening mid-sequence begins again from the first
        // card.
        StopAllCoroutines();
        StartCoroutine(ShowAnim());
    }

    IEnumerator ShowAnim()
    {
        // Walks the whole pool, which holds five cards after the first open.
        foreach(var itm in itemPool)
        {
            itm.ShowAnim();
            yield return new WaitForSeconds(0.1f);
        }
    }

    void ShowAllMap()
    {
        var firstMap = GetMap(0);
        firstMap.ResetAnim();
        firstMap.SetUnlockMap();
        for (int i=1;i<=4;i++)
        {
            var map = GetMap(i);
            map.ResetAnim();
            map.SetLockMap();
        }

    }

}
