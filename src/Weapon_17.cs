/*
 * Replaces weapon 3 with a stream along the player's movement direction. Its loop fires one shot
 * every 0.1 seconds, ignoring projectile count and cooldown.
 */
using System.Collections;
using UnityEngine;

public class Weapon_17 : Weapon
{
    public override int type => 17;

    public override void OnEquip(Player player)
    {
        base.OnEquip(player);
        if (player.equipedWeapon.ContainsKey(3))
        {
            player.equipedWeapon[3].StopAllCo();
            player.equipedWeapon.Remove(3);
        }
    }

    protected override void Fire(int currentNumber, object obj = null)
    {
        base.Fire(currentNumber);

        var pro = ProjectileManager.instance.GetProjectile(type) as Projectile3; //手动创建一个对象 且类型安全
        Vector3 dir = player.playerCtrl.moveV;
        // Rotates the move vector 90 degrees; e.g. moving right (1,0) gives (0,1), so with a unit
        // move vector shots spawn up to 0.3 above or below the player.
        dir = new Vector3(-dir.y, dir.x, 0);
        pro.transform.position = player.transform.position + dir * Random.Range(-0.3f, 0.3f);
        pro.MoveAlong(player.playerCtrl.moveV);

        // The sound ID is the type, 17.
        FunctionScript.PlaySAM(type);
    }

    protected override IEnumerator FireCo()
    {
        while (GameManager.Instance.gameStat == GameStat.Battle)
        {
            while (GameManager.Instance.isPause)
            {
                yield return null;
            }

            Fire(1);
            yield return new WaitForSeconds(0.1f);
        }
    }
}
