/*
 * Straight-line movement for EnemyFlyinLine enemies. During battle the body moves along its stored
 * rushDir at the enemy's speed and faces the sign of its x component. Otherwise it is held still.
 */
using UnityEngine;

/// <summary>
/// 2001 专用的移动逻辑，飞机沿着冲刺方向直线移动
/// </summary>
public class EnemyMove2001Stat : EnemyStatBase
{
    public override EnemyStat StatName => EnemyStat.SpecialinLineMove;

    public override void OnUpdate(Enemy en,Player player)
    {
        // Only EnemyFlyinLine enemies may use this state, because rushDir is read from the result
        // of this cast.
        EnemyFlyinLine flyer = en as EnemyFlyinLine;
        if (Singleton<GameManager>.Instance.gameStat == GameStat.Battle)
        {
            en.rb.velocity = flyer.rushDir * en.MoveSpd;
            en.Facing(flyer.rushDir.x);
        }
        else
        {
            en.rb.velocity = Vector2.zero;
        }
    }

    public override void OnExit(Enemy en)
    {
    }

    public override void OnEnter(Enemy en, Player player,object data = null)
    {
    }
}
