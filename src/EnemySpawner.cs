/*
 * Spawns, pools and tracks enemies. Awake registers the shared state objects in enemyStatDic. A
 * coroutine started in Start spawns regular groups and scattered enemies each battle second from
 * the current minute's SpawnerInfo, and at each new minute it loads the next info and spawns that
 * minute's special and elite enemies. GetEnemy reuses pooled enemies per type or creates new ones.
 * Every spawned enemy joins liveEnemies, and non-special ones also join normalEnemies, which caps
 * regular spawning. EnemyDie returns an enemy to its pool and counts the kill.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class EnemySpawner : MonoBehaviour
{
    public static EnemySpawner instance;
    
    /// <summary>
    /// All enemies share one object per state, so per-enemy data such as freezeTimer is kept on the
    /// Enemy itself.
    /// </summary>
    public static Dictionary<EnemyStat,EnemyStatBase> enemyStatDic = new Dictionary<EnemyStat,EnemyStatBase>();

    private static EnemyMoveStat moveStat = new EnemyMoveStat();
    //2001普通飞机的移动逻辑
    private static EnemyMove2001Stat SpecialMove2001Stat = new EnemyMove2001Stat();
    private static EnemyFreezeStat freezeStat = new EnemyFreezeStat();
    private static EnemyDieStat dieStat = new EnemyDieStat();
    
    private void Awake()
    {
        instance = this;
        // The map is built fresh and then assigned. Add throws if two states report the same key.
        var dic = new Dictionary<EnemyStat,EnemyStatBase>();
        
        dic.Add(moveStat.StatName,moveStat);
        dic.Add(dieStat.StatName,dieStat);
        dic.Add(freezeStat.StatName,freezeStat);
        //2001
        dic.Add(EnemyStat.SpecialinLineMove, SpecialMove2001Stat);
        
        enemyStatDic = dic;
    }

    /// <summary>
    /// Inactive enemies queued by monster ID; a queue exists for a type once GetEnemy has created
    /// one of it.
    /// </summary>
    private Dictionary<int,Queue<Enemy>> enemyPool = new Dictionary<int,Queue<Enemy>>();
    public List<Enemy> liveEnemies = new List<Enemy>();
    /// <summary>
    /// Holds only enemies spawned with isSpecial false; its count is compared with monThreshold to
    /// stop regular spawns.
    /// </summary>
    public List<Enemy> normalEnemies = new List<Enemy>();//仅包含普通敌人
    private List<float> heightOffsets = new List<float>();
    private int seconds;
    public int dieNum;
    public int min;
    private SpawnerInfo info;
    private Action UpdateAct;
    private float widthOffset;
    private void Start()
    {
        float orthographicSize = Camera.main.orthographicSize;
        dieNum = 0;
        // One unit beyond the top and bottom edges of the view, so these spawns appear off screen.
        heightOffsets = new List<float>() {orthographicSize + 1f, -orthographicSize - 1f};
        // orthographicSize is half the view height, and scaling it by width over height gives half
        // the view width; for example, size 5 on 1920x1080 gives about 8.89.
        widthOffset = orthographicSize / Screen.height * Screen.width;
        StartCoroutine(SpawnCo());
    }

    private IEnumerator SpawnCo()
    {
        seconds = 0;
        min = 0;
        UpdateAct = () =>
        {
            //第1秒刷第1波
            SpawnRegular();
            //第1秒刷第1波随机位置的一个杂兵
            SpawnAtomosphere();
        };
        var oneS = new WaitForSeconds(1f);
        // Loads minute 0's info and spawns its special and elite enemies before the first second
        // passes.
        SetSpawnInfo();
        while (true)
        {
            //暂停恢复
            if (Singleton<GameManager>.Instance.isPause)
                yield return null;
            //每60s,刷新出波
            if (seconds >= 60)
            {
                // Every 60 seconds the clock rolls over to the next minute, and SetSpawnInfo reads
                // AllSpawners at that minute, so an entry must exist for every minute reached.
                seconds = 0;
                min += 1;
                SetSpawnInfo();
            }
            //战斗中才执行每秒刷怪
            if (Singleton<GameManager>.Instance.gameStat == GameStat.Battle)
            {
                // The loop waits the second first and then counts it, so the first spawn happens
                // when seconds is 1.
                yield return oneS;
                seconds += 1;
                UImanager.GetUI<BattleSceneForm>(UIFormInfo.BattleSceneForm).UpdateTime(min,seconds);
                UpdateAct?.Invoke();
            }
            else
            {
                // Out of battle the loop waits a frame, so it never spins without yielding.
                yield return null;
            }
        }
    }

    private void SpawnElite()
    {
        // An eliteType of zero or less means this minute has no elite.
        if (info.eliteType <= 0)
            return;
        var elite = GetEnemy(info.eliteType, true);
        elite.transform.position = GetSpawnPos_Free();
        elite.gameObject.SetActive_Check(true);
    }

    private void SpawnSpecial()
    {
        if (info.specialType == null 
            || info.specialType.Length == 0)
            return;
        // Only the first specialType entry picks the special spawner; an unknown key spawns
        // nothing.
        if (!DBase.allSpecialSpanwer.ContainsKey(info.specialType[0]))
            return;
        DBase.allSpecialSpanwer[info.specialType[0]].Spawn(info);
    }

    public void SetSpawnInfo()
    {
        // min is used directly as the index into AllSpawners.
        info = DBase.AllSpawners[min];
        //刷新怪物
        SpawnSpecial();
        //刷新精英
        SpawnElite();
    }

    private void SpawnRegular()
    {
        // Spawns only on seconds divisible by cycle; for example, cycle 5 spawns at 5, 10 and 15.
        // cycle must be non-zero, because integer % 0 throws.
        if (seconds % info.cycle != 0)
            return;
        // One point is chosen from posNum candidates, and the whole group clusters around it, each
        // enemy offset 0 to 2 units right and 0 to 1.5 units up.
        var pos = GetSpawnPos().GetRandom();
        for (int i = 0; i < info.monNum; i++)
        {
            // Once normal enemies reach monThreshold the group stops early, and enemies already
            // placed this second stay.
            if(normalEnemies.Count>=info.monThreshold)
                return;
            var enemy = GetEnemy(GetSpawnEnemyID(), false);
            enemy.transform.position = pos + (new Vector2(Random.value * 2, Random.value*1.5f));
            enemy.gameObject.SetActive_Check(true);
        }
    }

    private void SpawnAtomosphere()
    {
        // The scattered spawn follows its own atmoCycle and atmoNum but shares the same
        // monThreshold cap.
        if (seconds % info.atmoCycle != 0)
            return;
        for (int i = 0; i < info.atmoNum; i++)
        {
            if(normalEnemies.Count>=info.monThreshold)
                return;
            var enemy = GetEnemy(GetSpawnEnemyID(), false);
            enemy.transform.position = GetSpawnPos_Free();
            enemy.gameObject.SetActive_Check(true);
        }
    }
    
    private int GetSpawnEnemyID()
    {
        // Rebuilt on each call from the parallel arrays monType and monProportion. monProportion
        // needs at least as many entries as monType, and a repeated ID makes Add throw.
        var dic = new Dictionary<int, float>();
        for (int i = 0; i < info.monType.Count(); i++)
        {
            dic.Add(info.monType[i], info.monProportion[i]);
        }

        return FunctionScript.PickItemByWeight(dic);
    }

    //生成位置是分为横向的和竖向的
    public List<Vector2> GetSpawnPos(int VerticalPatern = 0)
    {
        Vector2 playerPos = Player.instance.transform.position;
        var poss = new List<Vector2>();
        for (int i = 0; i < info.posNum; i++)
        {
            // A VerticalPatern of 0 picks above or below the view at random for each point; 1 uses
            // the first offset (above) and 2 the second (below).
            var val = VerticalPatern == 0 ? heightOffsets.GetRandom() : heightOffsets[VerticalPatern - 1];
            poss.Add(playerPos + new Vector2(
                UnityEngine.Random.Range(-widthOffset, widthOffset), val
                ));
        }
        return poss;
    }
    //用以刷新散落在360方向的怪物位置
    public Vector2 GetSpawnPos_Free()
    {
        Vector2 playerPos = Player.instance.transform.position;
        List<Vector2> poss = new List<Vector2>();
        // One candidate is built on each side of the view and one is picked, so enemies can come
        // from any direction. Because val is either the top or the bottom offset, the first two
        // points are opposite each other and the side points span the full height.
        var val = heightOffsets.GetRandom();
        poss.Add(playerPos + new Vector2(UnityEngine.Random.Range(-widthOffset, widthOffset), val));
        poss.Add(playerPos + new Vector2(UnityEngine.Random.Range(-widthOffset, widthOffset), -val));
        // The side points sit half a unit beyond the horizontal edge.
        poss.Add(playerPos + new Vector2(-widthOffset - 0.5f, UnityEngine.Random.Range(-val, val)));
        poss.Add(playerPos + new Vector2(widthOffset + 0.5f, UnityEngine.Random.Range(-val, val)));

        return poss.GetRandom();
    }

    private void OnDestroy()
    {
        instance = null;
    }
    
    
    /// <summary>
    /// Takes the oldest pooled enemy of this type, or instantiates the prefab "Enemy"+enemyType
    /// under the spawner and runs Init for new ones only. Either way it resets health and registers
    /// the enemy as live; the caller positions and activates it.
    /// </summary>
    public Enemy GetEnemy(int enemyType,bool isSpecial = false)
    {
        Enemy enemy;
        if (enemyPool.ContainsKey(enemyType) && enemyPool[enemyType].Count > 0)
        {
            enemy = enemyPool[enemyType].Dequeue();
        }
        else
        {
            var go = Instantiate(ResourceManager.LoadFromResource<GameObject>(LoadedResourceType.Enemy,"Enemy"+enemyType), transform);
            enemy = go.GetComponent<Enemy>();
            // The queue is created when a type is first built, so CollectEnemy can later put
            // enemies of this type into it.
            if (!enemyPool.ContainsKey(enemyType))
            {
                enemyPool.Add(enemyType,new Queue<Enemy>());
            }
            enemy.Init(enemyType,Player.instance);
        }
        enemy.ResetEntity();
        ChangeLives(enemy,true,isSpecial);
        return enemy;
    }

    /// <summary>
    /// Removal checks both lists first, so removing an enemy twice is harmless; this happens when
    /// an enemy leaves the lists on entering the Die state and again when it is collected.
    /// </summary>
    public void ChangeLives(Enemy en,bool isAdd,bool isSpecial = false)
    {
        if (isAdd)
        {
            liveEnemies.Add(en);
            // Special enemies can still be targeted through liveEnemies but don't count toward
            // monThreshold.
            if(!isSpecial)
                normalEnemies.Add(en);
        }
        else
        {
            if(liveEnemies.Contains(en))
                liveEnemies.Remove(en);
            if(normalEnemies.Contains(en))
                normalEnemies.Remove(en);
        }
    }
    
    public void CollectEnemy(Enemy en)
    {
        ChangeLives(en,false);
        // Looks up the queue by info.monsterID. A queue exists only for IDs that GetEnemy has
        // created, and any other ID throws KeyNotFoundException.
        enemyPool[en.info.monsterID].Enqueue(en);
    }

    public Enemy GetClosestEnemy(int index = 0)
    {
        // Sorts all live enemies by squared distance to the player on each call and returns the
        // one at position index, or null if there are not that many; for example, index 1 with one
        // live enemy returns null.
        var l = liveEnemies.OrderBy(x => Vector2.SqrMagnitude(Player.instance.transform.position - x.transform.position))
            .ToList();
        return l.Count <= index ? null : l[index];
    }

    public Enemy GetRandomEnemy()
    {
        if (liveEnemies.Count > 0)
            return liveEnemies.GetRandom();
        return null;
    }

    
    //暂时放在这里吧
    public void EnemyDie(Enemy enemy)
    {
        // The enemy goes back to its pool before the kill count and UI are updated.
        CollectEnemy(enemy);
        //杀敌数量的变动
        dieNum += 1;
        UImanager.GetUI<BattleSceneForm>(UIFormInfo.BattleSceneForm).UpdateKills(dieNum);
    }
}
