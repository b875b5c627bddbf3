/*
 * Base class for anything with health. MoveSpd reads as zero while the game is paused, ResetEntity
 * refills health to maxHealth, and TakeDamage ignores damage of zero or less and keeps health
 * between 0 and maxHealth.
 */
using UnityEngine;

public abstract class Entity : MonoBehaviour,IDie,IDamagable<float>
{
    public float health;
    public SpriteRenderer spriteRenderer;
    public float maxHealth,moveSpd;

    public float MoveSpd
    {
        get => Singleton<GameManager>.Instance.isPause ? 0 : moveSpd;
        set => moveSpd = value;
    }

    public virtual void Die()
    {
    }

    public virtual void ResetEntity()
    {
        health = maxHealth;
    }

    public virtual void TakeDamage(float damageTaken,float pushForce)
    {
        if(damageTaken<=0f)
            return;
        health = Mathf.Clamp(health - damageTaken, 0, maxHealth);
    }
}
