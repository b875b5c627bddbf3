/*
 * Replaces weapon 4 with a ring burst. Each volley fires all projectiles in the same frame, evenly
 * spaced around a full circle, then plays one sound and waits the cooldown.
 */
using System.Collections;
using UnityEngine;

public class Weapon_18 : Weapon
{
    public override int type => 18;

    public override void OnEquip(Player player)
    {
        base.OnEquip(player);
        if (player.equipedWeapon.ContainsKey(4))
        {
            player.equipedWeapon[4].StopAllCo();
            player.equipedWeapon.Remove(4);
        }
    }

    protected override void Fire(int currentNumber, object obj = null)
    {
        base.Fire(currentNumber);

        var p = ProjectileManager.instance.GetProjectile(type);
        // obj must hold a boxed Vector2, which FireCo supplies on every call.
        p.MoveAlong((Vector2) obj);
    }

    protected override IEnumerator FireCo()
    {
        while (GameManager.Instance.gameStat == GameStat.Battle)
        {
            while (GameManager.Instance.isPause)
            {
                yield return null;
            }

            float angle = 0f;
            int count = FunctionScript.GetProjNum(info, player);
            // E.g. 4 projectiles give 90-degree steps, with directions at 0, 90, 180 and 270
            // degrees. A count of 0 yields an infinite step, but the loop then does not run.
            float intervalAngle = 360f / count;
            for (int currentNumber = 0; currentNumber < count; currentNumber++)
            {
                angle = intervalAngle * currentNumber;
                Vector2 dirStart =
                    new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad)); //发射方向沿角度变化是方便拓展旋转

                Fire(currentNumber, dirStart);
            }

            FunctionScript.PlaySAM(type);
            yield return new WaitForSeconds(FunctionScript.GetCDR(info));
        }
    }
}
