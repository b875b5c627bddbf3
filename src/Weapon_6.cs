/*
 * Places a ring of projectiles around the player as children of the RotateSource transform. That
 * transform turns as the projectiles update, so the ring orbits. Each volley spawns almost at
 * once, and the next volley waits at least the projectile duration.
 */
using System.Collections;
using UnityEngine;

public class Weapon_6 : Weapon
{
    private Transform rotateSource; //旋转图 简化距离代数验算
    private float intevalAngel; //夹角

    public override int type => 6;


    protected override float projectileBetween => 0.001f;

    protected override void Fire(int currentNumber, object obj = null)
    {
        base.Fire(currentNumber);
        var projectileBase = ProjectileManager.instance.GetProjectile(type);
        // Radius 0.8 at intevalAngel times the index, in degrees; e.g. 4 projectiles sit at 0, 90,
        // 180 and 270.
        var locaOffset = 0.8f * new Vector3(Mathf.Cos(intevalAngel * currentNumber * Mathf.Deg2Rad),
            Mathf.Sin(intevalAngel * currentNumber * Mathf.Deg2Rad), 0);
        projectileBase.transform.SetParent(rotateSource);
        projectileBase.transform.localPosition = locaOffset;

        projectileBase.updateAct = OnUpdate;
        isSound = true;
    }

    public override void OnEquip(Player player)
    {
        base.OnEquip(player);
        rotateSource = player.transform.Find("RotateSource");
    }

    private void OnUpdate(ProjectileBase projectileBase)
    {
        // Turns the shared parent, so every child projectile moves together. The rate is the
        // projectile speed in degrees per second of fixed time.
        rotateSource.Rotate(new Vector3(0, 0, FunctionScript.GetProjSpd(info) * Time.fixedDeltaTime));
    }

    protected override IEnumerator FireCo()
    {
        while (GameManager.Instance.gameStat == GameStat.Battle)
        {
            while (GameManager.Instance.isPause)
            {
                yield return null;
            }

            //遍历所有子弹
            int projNum = FunctionScript.GetProjNum(info, player);
            // Must be set before Fire runs, since Fire reads it for placement.
            intevalAngel = 360f / projNum;
            for (int i = 0; i < projNum; i++)
            {
                yield return new WaitForSeconds(projectileBetween);
                Fire(i);
            }

            if (isSound)
            {
                FunctionScript.PlaySAM(FireSound);
                isSound = false;
            }

            float intervalTime = FunctionScript.GetCDR(info);

            // Stretches the wait to the projectile duration when the cooldown is shorter.
            if (intervalTime < FunctionScript.GetProjDur(info))
            {
                intervalTime = FunctionScript.GetProjDur(info);
            }

            yield return new WaitForSeconds(intervalTime);
        }
    }
}
