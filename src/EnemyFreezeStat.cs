/*
 * Freeze state for an enemy. Entry stores the duration passed as data, tints the enemy cyan, stops
 * its animation, zeroes its velocity and makes its body kinematic. Each update counts the timer
 * down and returns the enemy to Move, and exit restores colour, animation speed and a dynamic
 * body.
 */
using UnityEngine;

/// <summary>
/// 冰冻状态
/// </summary>
public class EnemyFreezeStat : EnemyStatBase
{
    public override EnemyStat StatName => EnemyStat.Freeze;

    public override void OnUpdate(Enemy en, Player player)
    {
        // The timer drops by the physics step on each call and ends once it goes below zero.
        en.freezeTimer -= Time.fixedDeltaTime;
        if (en.freezeTimer < 0)
        {
            en.ChangeStat(EnemyStat.Move);
        }
    }

    public override void OnExit(Enemy en)
    {
        en.spriteRenderer.color = Color.white;
        en.m_Animator.speed = 1f;
        en.rb.bodyType = RigidbodyType2D.Dynamic;
    }

    public override void OnEnter(Enemy en, Player player,object data = null)
    {
        // The data argument must be a boxed float; unboxing null or another type throws here.
        en.freezeTimer = (float) data;
        en.spriteRenderer.color = Color.cyan;
        en.m_Animator.speed = 0f;
        en.rb.velocity = Vector2.zero;
        en.rb.bodyType = RigidbodyType2D.Kinematic;

    }
}
