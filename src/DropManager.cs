/*
 * Spawns experience, health and loot box pickups from per-type object pools. Each Get method
 * reuses a queued object or instantiates the prefab under this transform, wiring its collect
 * callback only at creation. It then reactivates the object and re-enables its collider. The
 * collect callback applies the pickup's effect, deactivates it and queues it for the next spawn. A
 * static instance is set in Awake and cleared in OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class DropManager : MonoBehaviour
{
    public static DropManager instance;
    private Queue<PlayerCollectableDrop> expdropQ = new Queue<PlayerCollectableDrop>();
    private Queue<LootBox> lootBoxDropQ = new Queue<LootBox>();
    private Queue<PlayerCollectableDrop> healthDropQ = new Queue<PlayerCollectableDrop>();
    
    void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        instance = null;
    }
    

    //Exp
    public void SpawnEXPDrop(int value, Vector2 pos)
    {
        var expDrop = GetExpDrop();
        expDrop.SetValue(value);
        expDrop.transform.position = pos;
    }
    private PlayerCollectableDrop GetExpDrop()
    {
        PlayerCollectableDrop rt = null;
        if (expdropQ.Count>0)
        {
            rt = expdropQ.Dequeue();
        }
        else
        {
            rt=Instantiate(ResourceManager.LoadFromResource<GameObject>(LoadedResourceType.Prefab, "EXPDrop"), transform).GetComponent<PlayerCollectableDrop>();
            // Set once per instance; the pooled object keeps it across reuse, so nothing is wired
            // again on dequeue.
            rt.onCollectAct = CollectEXPDrop;
        }
        rt.gameObject.SetActive_Check(true);

        // Re-enabled on every reuse so that a recycled drop can be collected again.
        rt.collider2D.enabled = true;
        return rt;
    }
    private void CollectEXPDrop(PlayerCollectableDrop drop)
    {
        Player.instance.LootExp(drop.value);
        drop.gameObject.SetActive_Check(false);
        expdropQ.Enqueue(drop);
    }
    
    public void SpawnLootBox(Vector2 pos)
    {
        var lootbox = GetLootBox();
        lootbox.transform.position = pos;
    }
    
    private LootBox GetLootBox()
    {
        LootBox rt = null;
        if (lootBoxDropQ.Count>0)
        {
            rt = lootBoxDropQ.Dequeue();
        }
        else
        {
            rt=Instantiate(ResourceManager.LoadFromResource<GameObject>(LoadedResourceType.Prefab, "LootBox"), transform).GetComponent<LootBox>();
            rt.onCollectAct = CollectLootDrop;
        }
        
        rt.gameObject.SetActive_Check(true);
        rt.gameObject.GetComponent<Collider2D>().enabled = true;
        // Reset so that a reused box can be collected again.
        rt.isCollected = false;
        return rt;
    }
    
    /// <summary>
    /// No effect is applied here; the box is only recycled.
    /// </summary>
    private void CollectLootDrop(LootBox lootBox)
    {
        lootBox.gameObject.SetActive_Check(false);
        lootBoxDropQ.Enqueue(lootBox);
    }
    
    //Health
    public void SpawnHealthDrop(Vector2 pos)
    {
        var healthDrop = GetHealthDrop();
        // Every health drop carries 30, which is passed to Player.Heal when it is collected.
        healthDrop.SetValue(30);
        healthDrop.transform.position = pos;
    }
    private PlayerCollectableDrop GetHealthDrop()
    {
        PlayerCollectableDrop rt = null;
        if (healthDropQ.Count>0)
        {
            rt = healthDropQ.Dequeue();
        }
        else
        {
            rt=Instantiate(ResourceManager.LoadFromResource<GameObject>(LoadedResourceType.Prefab, "HealthDrop"), transform).GetComponent<PlayerCollectableDrop>();
            rt.onCollectAct = CollectHealthDrop;
        }

        rt.gameObject.SetActive_Check(true);
        rt.collider2D.enabled = true;
        return rt;
    }
    private void CollectHealthDrop(PlayerCollectableDrop drop)
    {
        Player.instance.Heal(drop.value, true);
        drop.gameObject.SetActive_Check(false);
        healthDropQ.Enqueue(drop);
    }
}
