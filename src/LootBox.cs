/*
 * A loot box the player picks up. On the player's touch it turns off its collider, marks itself
 * collected, opens the loot box form and reports itself through onCollectAct. While it is
 * uncollected, leaving or entering the camera view tells the battle UI to start or stop tracking
 * it.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;

public class LootBox : MonoBehaviour
{
    
    public Action<LootBox> onCollectAct;
    public Collider2D collider2D;
    public bool isCollected;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if(Singleton<GameManager>.Instance.isPause)
            return;
        // Only the player's touch collects the box and turns its collider off.
        if (other.GetComponent<Player>())
        {
            collider2D.enabled = false;
            isCollected = true;
            Singleton<UImanager>.Instance.OpenUIForm(UIFormInfo.LootBoxForm);
            onCollectAct?.Invoke(this);
        }
    }

    private void OnBecameInvisible()
    {
        // Boxes that are already collected or inactive are skipped, so switching one off doesn't
        // start tracking it.
        if (isCollected||!gameObject.activeInHierarchy)
            return;
        UImanager.GetUI<BattleSceneForm>(UIFormInfo.BattleSceneForm).AddTrackingBox(transform, true);
    }

    private void OnBecameVisible()
    {
        if (isCollected)
            return;
        UImanager.GetUI<BattleSceneForm>(UIFormInfo.BattleSceneForm).AddTrackingBox(transform, false);
    }
}
