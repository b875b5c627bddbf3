/*
 * Keeps one projectile parented to the player while the weapon is equipped, and rescales it on
 * each level-up.
 */
using System.Collections;
using UnityEngine;

public class Weapon_8 : Weapon
{
    
    private ProjectileBase projectile;
    public override int type => 8;

    public override void OnEquip(Player player)
    {
        base.OnEquip(player);
        projectile = ProjectileManager.instance.GetProjectile(8);
        projectile.transform.SetParent(player.transform);
        projectile.transform.localPosition = Vector3.zero;
        FunctionScript.PlaySAM(22);
    }

    protected override IEnumerator FireCo()
    {
        while (GameManager.Instance.gameStat == GameStat.Battle)
        {
            while (GameManager.Instance.isPause)
            {
                yield return null;
            }

            // The cooldown wait comes before Fire, so the first Fire call happens one cooldown
            // after equip.
            yield return new WaitForSeconds(FunctionScript.GetCDR(info));
            Fire(0);
        }
    }

    public override void LevelUp()
    {
        base.LevelUp();
        UpdateRange();
    }

    public void UpdateRange()
    {
        // Scaling from oriScale rather than the current scale keeps repeated calls from
        // compounding.
        projectile.transform.localScale = projectile.oriScale * FunctionScript.GetRangeRatio(type);
    }
}
