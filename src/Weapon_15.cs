/*
 * Replaces weapon 1 on equip, and spawns each projectile at the player's sprite with fire sound
 * 15.
 */
using UnityEngine;

public class Weapon_15 : Weapon
{
    private float typicalScale;
    public override int type => 15;

    public override int FireSound => 15;

    public override void OnEquip(Player player)
    {
        base.OnEquip(player);
        if (player.equipedWeapon.ContainsKey(1))
        {
            player.equipedWeapon[1].StopAllCo();
            player.equipedWeapon.Remove(1);
        }
    }

    protected override void Fire(int currentNumber, object obj = null)
    {
        base.Fire(currentNumber);
        {
            var projectileBase = ProjectileManager.instance.GetProjectile(type);
            projectileBase.transform.position = player.spriteRenderer.transform.position;

            isSound = true;
        }
    }
}
