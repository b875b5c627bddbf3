/*
 * Spawns one projectile per cycle at a random point on a circle of radius 2 around the
 * RotateSource2 transform. That transform rotates clockwise as projectiles update, carrying them
 * with it.
 */
using System.Collections;
using UnityEngine;

public class Weapon_9 : Weapon
{
    private Transform rotateSource;
    private float timer;
    private float timer2; //占领地图中心
    public override int type => 9;


    protected override void Fire(int currentNumber, object obj = null)
    {
        base.Fire(currentNumber);

        var p = ProjectileManager.instance.GetProjectile(type);
        // A random angle in radians over the full circle, using the float overload.
        var angle = Random.Range(0, 2 * Mathf.PI);
        var locaOffset = 2 * new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0); //2f 随便设置的 允许美术层面调整
        p.transform.SetParent(rotateSource);
        p.transform.localPosition = locaOffset; //2f 随便设置的 允许美术层面调整
        timer = 0;
        p.updateAct = OnUpdate;

        FunctionScript.PlaySAM(23);
    }

    public override void OnEquip(Player player)
    {
        base.OnEquip(player);
        rotateSource = player.transform.Find("RotateSource2");
    }

    protected override IEnumerator FireCo()
    {
        while (GameManager.Instance.gameStat == GameStat.Battle)
        {
            while (GameManager.Instance.isPause)
            {
                yield return null;
            }

            float intervalTime = FunctionScript.GetCDR(info);

            if (intervalTime < FunctionScript.GetProjDur(info))
            {
                intervalTime = FunctionScript.GetProjDur(info);
            }

            // The wait comes before Fire and is at least the projectile duration, so the first
            // shot lands one full interval after equip.
            yield return new WaitForSeconds(intervalTime);

            Fire(0);
        }
    }

    private void OnUpdate(ProjectileBase projectileBase)
    {
        // The negative angle turns clockwise at 45 degrees per second of fixed time.
        rotateSource.Rotate(new Vector3(0, 0, -45 * Time.fixedDeltaTime));
    }
}
