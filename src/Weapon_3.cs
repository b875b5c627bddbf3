/*
 * Spawns each shot beside the player, jittered across the movement direction, and launches it
 * along that direction. It plays sound 17 per shot instead of using isSound.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class Weapon_3 : Weapon
{
    public override int type => 3;

    protected override void Fire(int currentNumber, object obj)
    {
        base.Fire(currentNumber);
        {
            var pro = ProjectileManager.instance.GetProjectile(type) as Projectile3; //手动创建一个对象 且类型安全
            Vector3 dir = player.playerCtrl.moveV;
            dir = new Vector3(-dir.y, dir.x, 0);
            pro.transform.position = player.transform.position + dir * Random.Range(-0.3f, 0.3f);
            pro.MoveAlong(player.playerCtrl.moveV);

            FunctionScript.PlaySAM(17);
        }
    }
}
