/*
 * Special spawner for enemy 2001. The class is not a MonoBehaviour, so Spawn runs its wave
 * coroutine on GameManager. There are specialTime waves, specialCycle seconds apart. Wave i takes
 * a random point from spawn group (i+1)%2+1, which alternates 2, 1, 2, and so on. Each wave places
 * a random count of random-type enemies within 2.2 units right of and above that point. Every
 * enemy rushes along the direction from the point to the player's position at that moment.
 */
using Redcode;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpecialSpawner2001 : SpecialSpawnerBase
{
    public override int enemyID
    {
        get
        {
            return 2001;
        }
    }

    public override void Spawn(SpawnerInfo info)
    {
        Debug.Log($"试图生成特殊怪 {info.time}分钟");

        GameManager.Instance.StartExternalCoroutine(SpawnSpecialCo(info));
    }

    IEnumerator SpawnSpecialCo(SpawnerInfo info)
    {
        for (int i = 0; i < info.specialTime; i++)
        {
            // i = 0 gives group 2 and i = 1 gives group 1, so consecutive waves come from
            // alternating groups.
            Vector3 startpos = EnemySpawner.instance.GetSpawnPos((i + 1) % 2 + 1).GetRandom();
            int enemyCount = info.specialNum.GetRandom();
            for (int j = 0; j < enemyCount; j++)
            {
                int enemyType = info.specialType.GetRandom();
                var enemy = EnemySpawner.instance.GetEnemy(enemyType, true);
                // The scatter only offsets in positive x and y, from 0 to 2.2 units each.
                enemy.transform.position = startpos + new Vector3(Random.value * 2.2f, Random.value * 2.2f);
                enemy.gameObject.SetActive_Check(true);
                (enemy as EnemyFlyinLine).rushDir = (Player.instance.transform.position - startpos).normalized;
            }
            yield return new WaitForSeconds(info.specialCycle);
        }
    }

}
