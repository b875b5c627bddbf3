/*
 * Pools effect instances per VFXName in two tables, one for world prefabs and one for UI prefabs.
 * CreateVFX hands instances out and CollectVFX takes them back. Init installs CollectVFX as
 * VFXController's shared callback, so finished effects return here, and registers ShowVfx so
 * Execute can spawn effects from events. A name found in both tables is handled as a world effect,
 * while a name found in neither gets null from CreateVFX and is only deactivated by CollectVFX.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VFXManager : MonoBase
{
    /// <summary>
    /// The prefab and pool tables share VFXName keys. The pools start empty, and a name gets its
    /// queue on its first collection.
    /// </summary>
    public Dictionary<VFXName, GameObject> vfxPrefabs;
    Dictionary<VFXName, Queue<VFXController>> vfxPools = new Dictionary<VFXName, Queue<VFXController>>();
    public Dictionary<VFXName, GameObject> vfxPrefabs_UI;
    Dictionary<VFXName, Queue<VFXController>> vfxPools_UI = new Dictionary<VFXName, Queue<VFXController>>();
    void Start()
    {
        Init();
    }
    public override void Init()
    {
        base.Init();
        // The callback is static, so the manager that ran Init last receives every collected
        // effect.
        VFXController.VFXCollect = CollectVFX;
        RegisterEvent(EventCode.ShowVfx);
    }
    public VFXController CreateVFX(Transform parent, VFXName name)
    {
        VFXController tmpVfx;
        if(vfxPrefabs.ContainsKey(name)) {
            // A new instance is made when the name has no queue yet or its queue is empty. Init
            // runs before vFXName is stamped and before ShowVFX uses the Animator and particles.
            if(vfxPools.ContainsKey(name) == false || vfxPools[name].Count <= 0) {
                tmpVfx = GameObject.Instantiate(vfxPrefabs[name]).GetComponent<VFXController>();
                tmpVfx.Init();
                tmpVfx.vFXName = name;
                tmpVfx.gameObject.SetActive_Check(true);
            }
            else {
                tmpVfx = vfxPools[name].Dequeue();
                tmpVfx.gameObject.SetActive_Check(true);
            }
            // World effects are reset to unit scale and centred on the parent.
            tmpVfx.transform.SetParent(parent);
            tmpVfx.transform.localScale = Vector3.one;
            tmpVfx.transform.localPosition = Vector3.zero;
        }
        else if(vfxPrefabs_UI.ContainsKey(name)) {
            // A pooled UI effect keeps its parent, so it may have been destroyed with it.
            while(vfxPools_UI.ContainsKey(name) && vfxPools_UI[name].Count > 0 && !vfxPools_UI[name].Peek())
                vfxPools_UI[name].Dequeue();
            // The loop only drops destroyed entries from the front, using Unity's null check on
            // destroyed objects. Afterwards the front entry is live, or the queue is empty.
            if(vfxPools_UI.ContainsKey(name) == false || vfxPools_UI[name].Count <= 0) {
                tmpVfx = GameObject.Instantiate(vfxPrefabs_UI[name]).GetComponent<VFXController>();
                tmpVfx.Init();
                tmpVfx.vFXName = name;
                tmpVfx.gameObject.SetActive_Check(true);
            }
            else {
                tmpVfx = vfxPools_UI[name].Dequeue();
                tmpVfx.gameObject.SetActive_Check(true);
            }
            tmpVfx.transform.SetParent(parent);
            // Made the last child, so the UI effect draws above its siblings; its scale is left as
            // it was.
            tmpVfx.transform.SetAsLastSibling();
        }
        else//null
        {
            return null;
        }
        // Both branches leave the effect centred on the parent before it plays.
        tmpVfx.transform.localPosition = Vector3.zero;
        tmpVfx.ShowVFX();
        return tmpVfx;
    }
    /// <summary>
    /// Nothing is reparented here. A pooled world effect stays under the manager, a new instance
    /// stays at the scene root, and a pooled UI effect stays under its last parent.
    /// </summary>
    public VFXController CreateVFX(Vector3 pos, VFXName name)
    {
        VFXController tmpVfx;
        if(vfxPrefabs.ContainsKey(name)) {
            if(vfxPools.ContainsKey(name) == false || vfxPools[name].Count <= 0) {
                tmpVfx = GameObject.Instantiate(vfxPrefabs[name]).GetComponent<VFXController>();
                tmpVfx.Init();
                tmpVfx.vFXName = name;
                tmpVfx.gameObject.SetActive_Check(true);
            }
            else {
                tmpVfx = vfxPools[name].Dequeue();
                tmpVfx.gameObject.SetActive_Check(true);
            }
            tmpVfx.transform.localScale = Vector3.one;
        }
        else if(vfxPrefabs_UI.ContainsKey(name)) {
            // A pooled UI effect keeps its parent, so it may have been destroyed with it.
            while(vfxPools_UI.ContainsKey(name) && vfxPools_UI[name].Count > 0 && !vfxPools_UI[name].Peek())
                vfxPools_UI[name].Dequeue();
            if(vfxPools_UI.ContainsKey(name) == false || vfxPools_UI[name].Count <= 0) {
                tmpVfx = GameObject.Instantiate(vfxPrefabs_UI[name]).GetComponent<VFXController>();
                tmpVfx.Init();
                tmpVfx.vFXName = name;
                tmpVfx.gameObject.SetActive_Check(true);
            }
            else {
                tmpVfx = vfxPools_UI[name].Dequeue();
                tmpVfx.gameObject.SetActive_Check(true);
            }
        }
        else {
            return null;
        }
        // pos is a world position.
        tmpVfx.transform.position = pos;
        tmpVfx.ShowVFX();
        return tmpVfx;
    }
    public void CollectVFX(VFXController vfx) {
        // Effects are sorted back by the name CreateVFX stamped on them, so an instance is pooled
        // only if its vFXName is a key in one of the prefab tables.
        if(vfxPrefabs.ContainsKey(vfx.vFXName)) {
            if(vfxPools.ContainsKey(vfx.vFXName)) {
                vfxPools[vfx.vFXName].Enqueue(vfx);
            }
            else {
                var tmpQueue = new Queue<VFXController>();
                tmpQueue.Enqueue(vfx);
                vfxPools.Add(vfx.vFXName, tmpQueue);
            }
            // World effects are parented back under the manager; UI effects keep their current
            // parent while they sit in the pool, and are left out when that parent is destroyed.
            vfx.transform.SetParent(transform);
        }
        else if(vfxPrefabs_UI.ContainsKey(vfx.vFXName)) {
            if(vfxPools_UI.ContainsKey(vfx.vFXName)) {
                vfxPools_UI[vfx.vFXName].Enqueue(vfx);
            }
            else {
                var tmpQueue = new Queue<VFXController>();
                tmpQueue.Enqueue(vfx);
                vfxPools_UI.Add(vfx.vFXName, tmpQueue);
            }
        }
        // Deactivated in every case, including names found in neither table; those are not pooled.
        vfx.gameObject.SetActive(false);
    }
    public override void Execute(string eventcode, object args)
    {
        if(eventcode == EventCode.ShowVfx) {
            var vfxArgs = (VfxArgs)args;
            // Unity's bool check treats a missing or destroyed parent as false, so the effect
            // falls back to the world position.
            if(vfxArgs.parentTrans) {
                CreateVFX(vfxArgs.parentTrans, vfxArgs.vfxName);
            }
            else {
                CreateVFX(vfxArgs.pos, vfxArgs.vfxName);
            }
        }
    }
}
