/*
 * Special spawner for enemy 2003, using the same alternating-group wave routine run on
 * GameManager. There are specialTime waves, specialCycle seconds apart. Each wave scatters a
 * random count of random-type enemies up to 2.2 units right of and above a point from group
 * (i+1)%2+1. Each enemy rushes along the direction from that point toward the player.
 */
using Redcode;
using System.Collections;
using System.Collections.Generic;

public class SpecialSpawner2003 : SpecialSpawnerBase
{
    public override int enemyID => 2003;

    public override void Spawn(SpawnerInfo info)
    {
        UnityEngine.Debug.Log($"试图生成特殊怪 {info.time}分钟");
        GameManager.Instance.StartExternalCoroutine(SpawnSpecialCo(info));
    }

    IEnumerator SpawnSpecialCo(SpawnerInfo info)
    {
        for (int i = 0; i < info.specialTime; i++)
        {
            // Waves alternate between spawn groups 2 and 1, starting with 2.
            UnityEngine.Vector3 startpos = EnemySpawner.instance.GetSpawnPos((i + 1) % 2 + 1).GetRandom();
            int enemyCount = info.specialNum.GetRandom();
            for (int j = 0; j < enemyCount; j++)
            {
                int enemyType = info.specialType.GetRandom();
                var enemy = EnemySpawner.instance.GetEnemy(enemyType, true);
                enemy.transform.position = startpos + new UnityEngine.Vector3(UnityEngine.Random.value * 2.2f, UnityEngine.Random.value * 2.2f, 0);
                enemy.gameObject.SetActive_Check(true);
                (enemy as EnemyFlyinLine).rushDir = (Player.instance.transform.position - startpos).normalized;
            }
            yield return new UnityEngine.WaitForSeconds(info.specialCycle);
        }
    }

}
