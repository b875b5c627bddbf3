/*
 * Holds the game's static lookup tables, filled once by Init. Init first deserializes binary table
 * files into dictionaries keyed by each record's id, skipping weapons and roles with a positive
 * versionLock and grouping passives, traits and weapon levels into lists sorted by level. It then
 * scans the assembly for every non-abstract subclass of Weapon, FuncModiferBase,
 * CharacterModiBase, SpecialSpawnerBase and TimerFuncBase, creates one instance of each and keys
 * it by a property that instance reports. Every table uses Add, so a duplicate key throws; the
 * data tables are never recreated, so a second Init fails on its first repeated id.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System;
using UnityEngine;
using System.Runtime.Serialization.Json;
using System.IO.IsolatedStorage;

public static class DBase
{
    public static Dictionary<int, MonsterInfo> AllMonsters = new Dictionary<int, MonsterInfo>();
    /// <summary>
    /// Keyed by the spawner's time, so two spawners with the same time cannot both load.
    /// </summary>
    public static Dictionary<int, SpawnerInfo> AllSpawners = new Dictionary<int, SpawnerInfo>();
    public static Dictionary<int, WeaponInfo> AllWeapons = new Dictionary<int, WeaponInfo>();
    /// <summary>
    /// Weapon id to that weapon's level rows, sorted by ascending level.
    /// </summary>
    public static Dictionary<int, List<WeaponLevelInfo>> AllWLevels = new Dictionary<int, List<WeaponLevelInfo>>();
    public static Dictionary<int, RoleInfo> AllRoles = new Dictionary<int, RoleInfo>();
    public static Dictionary<int, PassiveInfo> AllPassive = new Dictionary<int, PassiveInfo>();
    /// <summary>
    /// Passive type to its passives, sorted by level once loading ends.
    /// </summary>
    public static Dictionary<int, List<PassiveInfo>> AllPassiveByType = new Dictionary<int, List<PassiveInfo>>();

    /// <summary>
    /// Filled by reflection, keyed by each Weapon instance's type.
    /// </summary>
    public static Dictionary<int, Weapon> allWeaponFuncs = new Dictionary<int, Weapon>();
    public static Dictionary<int, TraitInfo> allTraits = new Dictionary<int, TraitInfo>();
    public static Dictionary<int, CharLvlInfo> allCharLevels = new Dictionary<int, CharLvlInfo>();
    /// <summary>
    /// Trait type to its traits, sorted by talentLevel.
    /// </summary>
    public static Dictionary<int, List<TraitInfo>> allTraitByType = new Dictionary<int, List<TraitInfo>>();
    public static Dictionary<AttriType, FuncModiferBase> allFuncModifiers = new Dictionary<AttriType, FuncModiferBase>();
    public static Dictionary<int, SpecialSpawnerBase> allSpecialSpanwer = new Dictionary<int, SpecialSpawnerBase>();
    public static Dictionary<int, CharacterModiBase> allCharModifiers= new Dictionary<int, CharacterModiBase>();
    public static Dictionary<int, SAMInfo> allSAMName = new Dictionary<int, SAMInfo>();
    /// <summary>
    /// Keyed by each handler's title; CountSystem looks entries up by the part of an event key
    /// before the first underscore.
    /// </summary>
    public static Dictionary<string, TimerFuncBase> allTimerFuncs = new Dictionary<string, TimerFuncBase>();
    public static SValue SValue;

    public static void Init()
    {
        // Each loader appends one summary line to this string through ref, and the whole log is
        // printed at the end.
        string loadLog = "";

        LoadMonster(ref loadLog);
        LoadSpawner(ref loadLog);
        LoadWeapon(ref loadLog);
        LoadPassive(ref loadLog);
        LoadRole(ref loadLog);
        LoadWeaponLvl(ref loadLog);
        LoadTrait(ref loadLog);
        LoadSAM(ref loadLog);
        LoadCharLvl(ref loadLog);

        InitWeaponFuncs(ref loadLog);
        InitAllFuncModifer(ref loadLog);
        InitAllCharModifier(ref loadLog);
        InitSpecialEnemySpawner(ref loadLog);
        InitAllTimerFunc(ref loadLog);
        
        SValue = SerilizationTool.BinaryDeSerilize<SValue>(Const.SValueFileName);

        Debug.Log(loadLog);
    }

    private static void LoadMonster(ref string loadLog)
    {
        // ///载入怪物信息
        var monsters = SerilizationTool.BinaryDeSerilize<AllMonsterStruct>(Const.MonsterFileName);

        foreach (var item in monsters.items)
        {
            // Add throws on a repeated monsterID, aborting Init partway with earlier tables
            // already filled.
            AllMonsters.Add(item.monsterID, item);
        }

        loadLog += $"读取系列信息成功, 一共{AllMonsters.Count}种怪物\n";
    }

    private static void LoadSpawner(ref string loadLog)
    {
        // ///载入刷怪器信息
        var spawners = SerilizationTool.BinaryDeSerilize<AllSpawnerStruct>(Const.SpawnerFileName);

        foreach (var item in spawners.items)
        {
            AllSpawners.Add(item.time, item);
        }

        loadLog += $"读取系列信息成功, 一共{AllSpawners.Count}种刷怪机\n";
    }

    private static void LoadWeapon(ref string loadLog)
    {
        //载入武器

        var weapons = SerilizationTool.BinaryDeSerilize<AllWeaponStruct>(Const.WeaponFileName);

        foreach (var item in weapons.items)
        {
            // Only rows with versionLock zero or below load; a row with versionLock 1 is absent
            // from AllWeapons and cannot be looked up by id.
            if (item.versionLock <=0 )
            {
                AllWeapons.Add(item.id ,item);
            }
        }

        loadLog += $"读取系列信息成功, 一共{AllWeapons.Count}种武器\n";
    }

    private static void LoadTrait(ref string loadLog)
    {
        //载入秘籍信息
        var traits = SerilizationTool.BinaryDeSerilize<AllTraitStruct>(Const.TraitFileName);
        // Records each type once, on first sight, so the sort below visits each group once.
        List<int> allType = new List<int>();

        foreach (var item in traits.items)
        {
            allTraits.Add(item.id, item);
            if (allTraitByType.ContainsKey(item.type))
            {
                allTraitByType[item.type].Add(item);
            }
            else
            {
                allTraitByType.Add(item.type, new List<TraitInfo>() { item });
                allType.Add(item.type);
            }
        }

        //排序升级顺序
        foreach (var type in allType)
        {
            // OrderBy is stable, so traits sharing a talentLevel keep their file order.
            allTraitByType[type] = allTraitByType[type].OrderBy(x => x.talentLevel).ToList();
        }

        // This count is of trait types, not of individual traits.
        loadLog += $"读取系列信息成功, 一共{allTraitByType.Count}种秘籍\n";
    }

    private static void LoadCharLvl(ref string loadLog)
    {
        //载入人物等级表

        var charlvl = SerilizationTool.BinaryDeSerilize<AllCharLvlStruct>(Const.CharLvlFileName);
        foreach (var item in charlvl.items)
        {
            // Keyed by level; a repeated level throws.
            allCharLevels.Add(item.level, item);
        }

        loadLog += $"读取系列信息成功, 一共{allCharLevels.Count}种角色等级\n";
    }

    private static void LoadWeaponLvl(ref string loadLog)
    {
        //载入武器升级表
        var wlvl = SerilizationTool.BinaryDeSerilize<AllWeaponLevelStruct>(Const.WLevelFileName);
        // Rows are grouped here first and only added to AllWLevels once sorted, so AllWLevels
        // never holds an unsorted list.
        var wlvlDict = new Dictionary<int, List<WeaponLevelInfo>>();

        foreach (var item in wlvl.items)
        {
            if (wlvlDict.ContainsKey(item.id))
            {
                wlvlDict[item.id].Add(item);
            }
            else
            {
                wlvlDict.Add(item.id, new List<WeaponLevelInfo>() {item});
            }
        }

        //升序排列
        foreach (var item in wlvlDict)
        {
            // ToList gives AllWLevels new lists, separate from the grouping lists.
            AllWLevels.Add(item.Key, item.Value.OrderBy(x => x.level).ToList());
        }

        loadLog += $"读取系列信息成功, 一共{AllWLevels.Count}种武器升级类型\n";
    }

    private static void LoadPassive(ref string loadLog)
    {
        //载入被动
        var passives = SerilizationTool.BinaryDeSerilize<AllPassiveStruct>(Const.PassiveFileName);
        List<int> allType = new List<int>();

        foreach (var item in passives.items)
        {
            AllPassive.Add(item.id, item);
            if (AllPassiveByType.ContainsKey(item.type))
            {
                AllPassiveByType[item.type].Add(item);
            }
            else
            {
                AllPassiveByType.Add(item.type, new List<PassiveInfo>() {item});
                allType.Add(item.type);
            }
        }

        //排序升级顺序
        foreach (var type in allType)
        {
            AllPassiveByType[type] = AllPassiveByType[type].OrderBy(x => x.level).ToList();
        }

        // Unlike the trait log, this counts individual passives.
        loadLog += $"读取系列信息成功, 一共{AllPassive.Count}种被动\n";
    }

    private static void LoadRole(ref string loadLog)
    {
        //载入角色
        var roles = SerilizationTool.BinaryDeSerilize<AllRoleStruct>(Const.RoleFileName);

        foreach (var item in roles.items)
        {
            if (item.versionLock <= 0)
            {
                // Same versionLock rule as weapons.
                AllRoles.Add(item.id, item);
            }
        }

        loadLog += $"读取系列信息成功, 一共{AllRoles.Count}种角色\n";
    }

    private static void LoadSAM(ref string loadLog)
    {
        //载入声音
        var sams = SerilizationTool.BinaryDeSerilize<AllSAMStruct>(Const.SAMFileName);

        foreach (var item in sams.items)
        {
            // Keyed by id; a repeated id throws.
            allSAMName.Add(item.id, item);
        }

        loadLog += $"读取系列信息成功, 一共{allSAMName.Count}种声音\n";
    }

    private static void InitWeaponFuncs(ref string loadLog)
    {
        //载入武器方法
        allWeaponFuncs = new Dictionary<int, Weapon>();
        // Scans only the assembly that defines Weapon; subclasses in other assemblies are not
        // found.
        var types = Assembly.GetAssembly(typeof(Weapon)).GetTypes()
            .Where(t => typeof(Weapon).IsAssignableFrom(t) && !t.IsAbstract).ToList();
        foreach (var item in types)
        {
            // CreateInstance needs a public parameterless constructor; a subclass without one
            // throws MissingMethodException and stops Init.
            var ins = Activator.CreateInstance(item) as Weapon;
            if (ins != null)
            {
                // Two weapon classes reporting the same type make Add throw.
                allWeaponFuncs.Add(ins.type, ins);
            }
        }

        loadLog += "读取武器方法,总数" + allWeaponFuncs.Count.ToString() + "\n";
    }

    private static void InitAllCharModifier(ref string loadLog)
    {
        // Reassigning the registry before filling it drops any earlier entries, unlike the data
        // tables.
        allCharModifiers = new Dictionary<int, CharacterModiBase>();
        var charModifiers = Assembly.GetAssembly(typeof(CharacterModiBase)).GetTypes()
            .Where(t => typeof(CharacterModiBase).IsAssignableFrom(t) && !t.IsAbstract).ToList();
        foreach (var item in charModifiers)
        {
            var ins = Activator.CreateInstance(item) as CharacterModiBase;
            if (ins != null)
            {
                // A subclass that does not override ID reports 0 from CharacterModiBase, so a
                // second such subclass collides with the first and Add throws.
                allCharModifiers.Add(ins.ID, ins);
            }
        }

        loadLog += "读取角色方法的类,总数" + allCharModifiers.Count.ToString() + "\n";
    }

    private static void InitAllFuncModifer(ref string loadLog)
    {
        allFuncModifiers = new Dictionary<AttriType, FuncModiferBase>();
        var funcModifiers = Assembly.GetAssembly(typeof(FuncModiferBase)).GetTypes()
            .Where(t => typeof(FuncModiferBase).IsAssignableFrom(t) && !t.IsAbstract).ToList();
        foreach (var item in funcModifiers)
        {
            var ins = Activator.CreateInstance(item) as FuncModiferBase;
            if (ins != null)
            {
                // Keyed by the AttriType the instance reports, so each attribute type can have one
                // class.
                allFuncModifiers.Add(ins.AttriType, ins);
            }
        }

        loadLog += "读取修改功能性放大系数的类,总数" + allFuncModifiers.Count.ToString() + "\n";
    }

    private static void InitSpecialEnemySpawner(ref string loadLog)
    {
        //初始待机的刷怪机
        allSpecialSpanwer = new Dictionary<int, SpecialSpawnerBase>();
        var specialSpawners = Assembly.GetAssembly(typeof(SpecialSpawnerBase)).GetTypes()
            .Where(t => typeof(SpecialSpawnerBase).IsAssignableFrom(t) && !t.IsAbstract).ToList();
        foreach (var item in specialSpawners)
        {
            var ins = Activator.CreateInstance(item) as SpecialSpawnerBase;
            if (ins != null)
            {
                // Keyed by the enemyID each instance reports.
                allSpecialSpanwer.Add(ins.enemyID, ins);
            }
        }

        loadLog += "读取刷怪机的类,总数" + allSpecialSpanwer.Count.ToString() + "\n";
    }

    private static void InitAllTimerFunc(ref string loadLog)
    {
        //初始化所有的计时器
        allTimerFuncs = new Dictionary<string, TimerFuncBase>();
        var timerFuncs = Assembly.GetAssembly(typeof(TimerFuncBase)).GetTypes()
            .Where(t => typeof(TimerFuncBase).IsAssignableFrom(t) && !t.IsAbstract).ToList();
        foreach (var item in timerFuncs)
        {
            var ins = Activator.CreateInstance(item) as TimerFuncBase;
            if (ins != null)
            {
                // A title shared by two timer classes makes Add throw.
                allTimerFuncs.Add(ins.title, ins);
            }
        }

        loadLog += "读取时间点方法,总数" + allTimerFuncs.Count.ToString() + "\n";
    }
}
