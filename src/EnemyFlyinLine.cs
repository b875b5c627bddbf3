/*
 * Enemy that enters SpecialinLineMove whenever Move is requested, including on reset.
 */
using UnityEngine;

/// <summary>
/// 一直往前飞的怪物
/// </summary>
public class EnemyFlyinLine : Enemy
{
    public Vector2 rushDir;
    public override void ChangeStat(EnemyStat stat,object data = null)
    {
        if (stat == EnemyStat.Move)
        {
            stat = EnemyStat.SpecialinLineMove;
        }
        base.ChangeStat(stat,data);
    }
}
