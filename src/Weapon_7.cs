/*
 * Fires a curving burst. Each volley starts at a random angle and bends each later shot slightly
 * further, one shot every 0.01 seconds, then plays sound 21 and waits the cooldown.
 */
using System.Collections;
using UnityEngine;

public class Weapon_7 : Weapon
{
    protected override float projectileBetween => 0.01f;
    public override int type => 7;

    protected override void Fire(int currentNumber, object obj = null)
    {
        base.Fire(currentNumber);
        {
            ProjectileBase pro = ProjectileManager.instance.GetProjectile(type);
            // obj must hold a boxed Vector2, as FireCo passes.
            pro.MoveAlong((Vector2) obj);
        }
    }

    protected override IEnumerator FireCo()
    {
        while (GameManager.Instance.gameStat == GameStat.Battle)
        {
            while (GameManager.Instance.isPause)
            {
                yield return null;
            }

            //清零角度初始化
            //尝试加入随机数，让发射更加有有序性，防止朝着一个方向导致击杀效率降低。
            //其他解决办法：弧度制 + 间隔角度
            float angleInterval = Random.Range(0, 360);
            for (int currentNumber = 0; currentNumber < FunctionScript.GetProjNum(info, player); currentNumber++)
            {
                // The angle is used as radians, and the step grows with the index; e.g. from a
                // start a, the shots go at a, a+0.05, a+0.15 and a+0.30.
                angleInterval += 0.05f * currentNumber;
                Vector2 dirStart =
                    new Vector2(Mathf.Cos(angleInterval), Mathf.Sin(angleInterval)); //发射方向沿角度变化是方便拓展旋转

                yield return new WaitForSeconds(projectileBetween);
                Fire(currentNumber, dirStart);
            }

            FunctionScript.PlaySAM(21);
            yield return new WaitForSeconds(FunctionScript.GetCDR(info));
        }
    }
}
