using UnityEngine;

/// <summary>
/// 2001 专用的移动逻辑，飞机沿着冲刺方向直线移动
/// </summary>
public class EnemyMove2001Stat : EnemyStatBase
{
    public override EnemyStat StatName => EnemyStat.SpecialinLineMove;

    public override void OnUpdate(Enemy en,Player player)
    {
        EnemyFlyinLine _en = en as EnemyFlyinLine;
        if (Singleton<GameManager>.Instance.gameStat == GameStat.Battle)
        {
            // Keeps a fixed rushDir and never turns toward the player.
            en.rb.velocity = _en.rushDir * en.MoveSpd;
            en.Facing(_en.rushDir.x);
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
