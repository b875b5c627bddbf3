/*
 * Replaces weapon 2 and runs its own firing loop that ignores projectile count and cooldown. Each
 * cycle fires three shots at the enemy at index 0, then two at random enemies, and plays a sound
 * on every shot.
 */
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class Weapon_16 : Weapon
{
    public override int type => 16;

    public override int FireSound => 16;

    public override void OnEquip(Player player)
    {
        base.OnEquip(player);
        if (player.equipedWeapon.ContainsKey(2))
        {
            player.equipedWeapon[2].StopAllCo();
            player.equipedWeapon.Remove(2);
        }
    }

    void Fire1()
    {
        Enemy closestEnemy = EnemySpawner.instance.GetClosestEnemy(0);
        if (closestEnemy == null) return;

        ProjectileBase pro = ProjectileManager.instance.GetProjectile(type);
        // The projectile gets both a target and a launch direction from the player toward that
        // enemy.
        pro.MoveTo(closestEnemy);
        pro.MoveAlong(closestEnemy.transform.position - player.transform.position);

        FunctionScript.PlaySAM(FireSound);
    }

    void Fire2()
    {
        // Despite the variable name, this picks a random enemy.
        Enemy closestEnemy = EnemySpawner.instance.GetRandomEnemy();
        if (closestEnemy == null) return;

        ProjectileBase pro = ProjectileManager.instance.GetProjectile(type);
        pro.MoveTo(closestEnemy);
        pro.MoveAlong(closestEnemy.transform.position - player.transform.position);

        FunctionScript.PlaySAM(FireSound);
    }

    protected override IEnumerator FireCo()
    {
        while (GameManager.Instance.gameStat == GameStat.Battle)
        {
            while (GameManager.Instance.isPause)
            {
                yield return null;
            }

            // Each wait is 0.1 to 0.2 seconds and no cooldown follows the fifth shot, so one cycle
            // lasts 0.5 to 1.0 seconds.
            for (int i = 0; i < 3; i++)
            {
                yield return new WaitForSeconds(Random.Range(0.1f, 0.2f));
                Fire1();
            }

            for (int i = 0; i < 2; i++)
            {
                yield return new WaitForSeconds(Random.Range(0.1f, 0.2f));
                Fire2();
            }
        }
    }
}
