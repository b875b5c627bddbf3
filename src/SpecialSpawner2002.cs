/*
 * Special spawner for enemy 2002: surrounds the player with a ring of one random enemy type. The
 * radius is the distance from the player to a random point in spawn group 0. The count comes from
 * specialNum, spaced 360/count degrees apart; for example, 8 enemies land every 45 degrees. Each
 * enemy gets a self-kill countdown of specialSelfKillSec.
 */
using Redcode;
using UnityEngine;

public class SpecialSpawner2002 : SpecialSpawnerBase
{
    public override int enemyID
    {
        get
        {
            return 2002;
        }
    }

    public override void Spawn(SpawnerInfo info)
    {
        Debug.Log($"试图生成特殊怪 {info.time}分钟");
        float radius = Vector2.Distance(EnemySpawner.instance.GetSpawnPos(0).GetRandom(),
            Player.instance.transform.position);

        int number = info.specialNum.GetRandom();
        // A count of zero makes the interval infinite, but the loop below then places no enemies.
        float interval = 360.0f / number;
        int enemyType = info.specialType.GetRandom();
        for (int i = 0; i < number; i++)
        {
            Vector3 pos = new Vector3(Mathf.Cos(interval * i * Mathf.Deg2Rad) * radius,
                Mathf.Sin(interval * i * Mathf.Deg2Rad) * radius) + Player.instance.transform.position;

            //生成怪物
            var enemy = EnemySpawner.instance.GetEnemy(enemyType, true);
            enemy.transform.position = pos;
            enemy.gameObject.SetActive_Check(true);
            (enemy as Enemy2002).SelfKillCountDown(info.specialSelfKillSec);
        }
    }
}
