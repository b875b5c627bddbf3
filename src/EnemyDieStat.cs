/*
 * Death state for an enemy. On entry it removes the enemy from the spawner's live lists, turns off
 * its collider so contact no longer hurts, and fires the Die animation trigger. Update and exit do
 * nothing.
 */
using UnityEngine;

public class EnemyDieStat : EnemyStatBase
{
    private Vector2 dir;
    private static readonly int Die = Animator.StringToHash("Die");
    public override EnemyStat StatName => EnemyStat.Die;
    public override void OnUpdate(Enemy en,Player player)
    {
    }

    public override void OnExit(Enemy en)
    {
    }

    public override void OnEnter(Enemy en, Player player,object data = null)
    {
        EnemySpawner.instance.ChangeLives(en,false);
        en.m_Collider.enabled = false;
        en.m_Animator.SetTrigger(Die);
    }
}
