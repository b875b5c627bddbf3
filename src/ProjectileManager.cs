/*
 * A per-type object pool for projectiles, reached through the static instance set in Awake.
 * GetProjectile dequeues a pooled projectile of the given type or creates one from the prefab
 * named "Projectile" plus the index, running Init and wiring onCollectAct only for new ones.
 * Either way it activates, resets and places the projectile at the player. Collected projectiles
 * return through CollectProjectile into the queue keyed by their weapon id.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 子弹池，管理基础武器，增强武器等
/// </summary>
public class ProjectileManager : MonoBehaviour
{
    public static ProjectileManager instance;
    /// <summary>
    /// Queues keyed by projectile type; a key is added the first time that type is created.
    /// </summary>
    Dictionary<int, Queue<ProjectileBase>> projectilePool = new Dictionary<int, Queue<ProjectileBase>>();
    Player player;

    private void Awake()
    {
        instance = this;
        // The player is looked up once, passed to each new projectile and used as the spawn
        // position.
        player = FindObjectOfType<Player>();
    }

    /// <summary>
    /// 获取子弹
    /// </summary>
    /// <param name="index"></param>
    public ProjectileBase GetProjectile(int index)
    {
        ProjectileBase proj = null;
        if (projectilePool.ContainsKey(index) && projectilePool[index].Count > 0)
        {
            proj = projectilePool[index].Dequeue();
        }
        else
        {
            proj = Instantiate(ResourceManager.LoadFromResource<GameObject>(
                LoadedResourceType.Prefab,
                "Projectile" + index), transform).GetComponent<ProjectileBase>();
            if (!projectilePool.ContainsKey(index))
            {
                projectilePool.Add(index, new Queue<ProjectileBase>());
            }

            proj.Init(index, player);
            proj.onCollectAct = CollectProjectile;
        }

        proj.gameObject.SetActive_Check(true);
        // Activation comes first because ResetProjectile overrides start coroutines, which Unity
        // refuses on inactive objects.
        proj.ResetProjectile();

        //设置位置在该角色
        proj.transform.position = player.transform.position;

        return proj;
    }

    /// <summary>
    /// 子弹收集
    /// </summary>
    /// <param name="projectile"></param>
    void CollectProjectile(ProjectileBase projectile)
    {
        // The queue is looked up by info.id, so it must exist under that key, created when that
        // type was first made.
        projectilePool[projectile.info.id].Enqueue(projectile);
    }

    void OnDestroy()
    {
        // Clears the static reference so nothing reaches a destroyed manager.
        instance = null;
    }
}
