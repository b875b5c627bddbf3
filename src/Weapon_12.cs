/*
 * Strikes a random enemy directly: damage and knockback are applied in Fire itself, and the
 * projectile is only placed on the target.
 */
using UnityEngine;

public class Weapon_12 : Weapon
{
    public float pushForce; //击退力度

    public override int type => 12;

    protected override void Fire(int currentNumber, object obj)
    {
        base.Fire(currentNumber);

        Enemy randomEnemy = EnemySpawner.instance.GetRandomEnemy();
        // With no enemy, nothing is spawned and isSound stays unset.
        if (randomEnemy == null) return;


        ProjectileBase thunder = ProjectileManager.instance.GetProjectile(type);
        randomEnemy.TakeDamage(FunctionScript.GetDmg(info), pushForce);
        thunder.transform.position = randomEnemy.transform.position;

        isSound = true;
    }

    public override void OnEquip(Player player)
    {
        base.OnEquip(player);
        pushForce = info.BasePushForce;
    }
}
