using UnityEngine;


//个性是朝着主角走
public class EnemyMoveStat : EnemyStatBase
{
    private Vector2 dir;
    public override EnemyStat StatName => EnemyStat.Move;

    public override void OnUpdate(Enemy en, Player player)
    {
        // Outside a battle the enemy is held still instead of keeping its last velocity.
        if (Singleton<GameManager>.Instance.gameStat == GameStat.Battle)
        {
            dir = (player.transform.position - en.transform.position).normalized;
            en.rb.velocity = dir * en.MoveSpd;
            en.Facing(dir.x);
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
