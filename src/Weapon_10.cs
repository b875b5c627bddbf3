/*
 * Drops each projectile at a random point inside a box the size of the camera view, centred on the
 * player.
 */
using UnityEngine;

public class Weapon_10 : Weapon
{
    public float height; //画面的范围
    public float width; //画面的范围

    public override int type => 10;

    public override void OnEquip(Player player)
    {
        base.OnEquip(player);
        height = Camera.main.orthographicSize;
        // orthographicSize is half the view height, so this gives the half-width; e.g. size 5 at
        // 1920×1080 gives about 8.89.
        width = height / Screen.height * Screen.width;
    }

    protected override void Fire(int currentNumber, object obj = null)
    {
        base.Fire(currentNumber);
        {
            var projectileBase = ProjectileManager.instance.GetProjectile(type);
            projectileBase.transform.position = new Vector3(Random.Range(-width, width), Random.Range(-height, height), 0f) +
                                                player.transform.position;
            isSound = true;
        }
    }
}
