using UnityEngine;

/// <summary>
/// One state of an enemy's state machine; a single instance serves every enemy.
/// </summary>
public abstract class EnemyStatBase
{
    /// <summary>
    /// 进入这个状态后的逻辑
    /// </summary>
    /// <param name="en"></param>
    public abstract void OnEnter(Enemy en, Player player,object data = null);

    /// <summary>
    /// 在这个状态下每帧执行的逻辑
    /// </summary>
    /// <param name="en"></param>
    public abstract void OnUpdate(Enemy en, Player player);

    /// <summary>
    /// 退出状态得逻辑
    /// </summary>
    /// <param name="en"></param>
    public abstract void OnExit(Enemy en);

    /// <summary>
    /// Subclasses must override this, since the spawner's table keys states by it and duplicates
    /// throw.
    /// </summary>
    public virtual EnemyStat StatName => EnemyStat.Move;
}
