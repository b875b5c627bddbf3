/*
 * Fires a projectile of type 2, not 22, toward the en target.
 */
using UnityEngine;

public class Weapon_22 : Weapon
{
    public override int type => 22;

    protected override void Fire(int currentNumber, object obj)
    {
        base.Fire(currentNumber);
        ProjectileManager.instance.GetProjectile(2).MoveTo(en);
    }
}
