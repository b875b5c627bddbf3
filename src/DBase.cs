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
    public static Dictionary<int, SpawnerInfo> AllSpawners = new Dictionary<int, SpawnerInfo>();
    public static Dictionary<int, WeaponInfo> AllWeapons = new Dictionary<int, WeaponInfo>();
    public static Dictionary<int, List<WeaponLevelInfo>> AllWLevels = new Dictionary<int, List<WeaponLevelInfo>>();
    public static Dictionary<int, RoleInfo> AllRoles = new Dictionary<int, RoleInfo>();
    public static Dictionary<int, PassiveInfo> AllPassive = new Dictionary<int, PassiveInfo>();
    public static Dictionary<int, List<PassiveInfo>> AllPassiveByType = new Dictionary<int, List<PassiveInfo>>();

    public static Dictionary<int, Weapon> allWeaponFuncs = new Dictionary<int, Weapon>();
    public static Dictionary<int, TraitInfo> allTraits = new Dictionary<int, TraitInfo>();
    public static Dictionary<int, CharLvlInfo> allCharLevels = new Dictionary<int, CharLvlInfo>();
    public static Dictionary<int, List<TraitInfo>> allTraitByType = new Dictionary<int, List<TraitInfo>>();
    public static Dictionary<AttriType, FuncModiferBase> allFuncModifiers = new Dictionary<AttriType, FuncModiferBase>();
    public static Dictionary<int, SpecialSpawnerBase> allSpecialSpanwer = new Dictionary<int, SpecialSpawnerBase>();
    public static Dictionary<int, CharacterModiBase> allCharModifiers= new Dictionary<int, CharacterModiBase>();
    public static Dictionary<int, SAMInfo> allSAMName = new Dictionary<int, SAMInfo>();
    public static Dictionary<string, TimerFuncBase> allTimerFuncs = new Dictionary<string, TimerFuncBase>();
    public static SValue SValue;

    public static void Init()
    {
        string fileString = "";

        LoadMonster(ref fileString);
        LoadSpawner(ref fileString);
        LoadWeapon(ref fileString);
        LoadPassive(ref fileString);
        LoadRole(ref fileString);
        LoadWeaponLvl(ref fileString);
        LoadTrait(ref fileString);
        LoadSAM(ref fileString);
        LoadCharLvl(ref fileString);

        InitWeaponFuncs(ref fileString);
        InitAllFuncModifer(ref fileString);
        InitAllCharModifier(ref fileString);
        InitSpecialEnemySpawner(ref fileString);
        InitAllTimerFunc(ref fileString);
        
        SValue = SerilizationTool.BinaryDeSerilize<SValue>("SValue_data");

        Debug.Log(fileString);
    }

    private static void LoadMonster(ref string fileString)
    {
        // ///载入怪物信息
        var monsters = SerilizationTool.BinaryDeSerilize<AllMonsterStruct>("Monster_data");

        foreach (var item in monsters.items)
        {
            AllMonsters.Add(item.monsterID, item);
        }

        fileString += $"读取系列信息成功, 一共{AllMonsters.Count}种怪物\n";
    }

    private static void LoadSpawner(ref string fileString)
    {
        // ///载入刷怪器信息
        var spawners = SerilizationTool.BinaryDeSerilize<AllSpawnerStruct>("Spawner_data");

        foreach (var item in spawners.items)
        {
            AllSpawners.Add(item.time, item);
        }

        fileString += $"读取系列信息成功, 一共{AllSpawners.Count}种刷怪机\n";
    }

    private static void LoadWeapon(ref string fileString)
    {
        //载入武器

        var weapons = SerilizationTool.BinaryDeSerilize<AllWeaponStruct>("Weapon_data");

        foreach (var item in weapons.items)
        {
            if (item.versionLock <=0 )
            {
                AllWeapons.Add(item.id ,item);
            }
        }

        fileString += $"读取系列信息成功, 一共{AllWeapons.Count}种武器\n";
    }

    private static void LoadTrait(ref string fileString)
    {
        //载入秘籍信息
        var traits = SerilizationTool.BinaryDeSerilize<AllTraitStruct>("Trait_data");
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
            allTraitByType[type] = allTraitByType[type].OrderBy(x => x.talentLevel).ToList();
        }

        fileString += $"读取系列信息成功, 一共{allTraitByType.Count}种秘籍\n";
    }

    private static void LoadCharLvl(ref string fileString)
    {
        //载入人物等级表

        var charlvl = SerilizationTool.BinaryDeSerilize<AllCharLvlStruct>("CharLvl_data");
        foreach (var item in charlvl.items)
        {
            allCharLevels.Add(item.level, item);
        }

        fileString += $"读取系列信息成功, 一共{allCharLevels.Count}种角色等级\n";
    }

    private static void LoadWeaponLvl(ref string fileString)
    {
        //载入武器升级表
        var wlvl = SerilizationTool.BinaryDeSerilize<AllWeaponLevelStruct>("WeaponLevel_data");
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
            AllWLevels.Add(item.Key, item.Value.OrderBy(x => x.level).ToList());
        }

        fileString += $"读取系列信息成功, 一共{AllWLevels.Count}种武器升级类型\n";
    }

    private static void LoadPassive(ref string fileString)
    {
        //载入被动
        var promotions = SerilizationTool.BinaryDeSerilize<AllPassiveStruct>("Passive_data");
        List<int> allType = new List<int>();

        foreach (var item in promotions.items)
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

        fileString += $"读取系列信息成功, 一共{AllPassive.Count}种被动\n";
    }

    private static void LoadRole(ref string fileString)
    {
        //载入角色
        var roles = SerilizationTool.BinaryDeSerilize<AllRoleStruct>("Role_data");

        foreach (var item in roles.items)
        {
            if (item.versionLock <= 0)
            {
                AllRoles.Add(item.id, item);
            }
        }

        fileString += $"读取系列信息成功, 一共{AllRoles.Count}种角色\n";
    }

    private static void LoadSAM(ref string fileString)
    {
        //载入声音
        var sams = SerilizationTool.BinaryDeSerilize<AllSAMStruct>("SAM_data");

        foreach (var item in sams.items)
        {
            allSAMName.Add(item.id, item);
        }

        fileString += $"读取系列信息成功, 一共{allSAMName.Count}种声音\n";
    }

    private static void InitWeaponFuncs(ref string fileString)
    {
        //载入武器方法
        allWeaponFuncs = new Dictionary<int, Weapon>();
        var types = Assembly.GetAssembly(typeof(Weapon)).GetTypes()
            .Where(t => typeof(Weapon).IsAssignableFrom(t) && !t.IsAbstract).ToList();
        foreach (var item in types)
        {
            var ins = Activator.CreateInstance(item) as Weapon;
            if (ins != null)
            {
                allWeaponFuncs.Add(ins.type, ins);
            }
        }

        fileString += "读取武器方法,总数" + allWeaponFuncs.Count.ToString() + "\n";
    }

    private static void InitAllCharModifier(ref string fileString)
    {
        allCharModifiers = new Dictionary<int, CharacterModiBase>();
        var charModifiers = Assembly.GetAssembly(typeof(CharacterModiBase)).GetTypes()
            .Where(t => typeof(CharacterModiBase).IsAssignableFrom(t) && !t.IsAbstract).ToList();
        foreach (var item in charModifiers)
        {
            var ins = Activator.CreateInstance(item) as CharacterModiBase;
            if (ins != null)
            {
                allCharModifiers.Add(ins.ID, ins);
            }
        }

        fileString += "读取角色方法的类,总数" + allCharModifiers.Count.ToString() + "\n";
    }

    private static void InitAllFuncModifer(ref string fileString)
    {
        allFuncModifiers = new Dictionary<AttriType, FuncModiferBase>();
        var funcModifiers = Assembly.GetAssembly(typeof(FuncModiferBase)).GetTypes()
            .Where(t => typeof(FuncModiferBase).IsAssignableFrom(t) && !t.IsAbstract).ToList();
        foreach (var item in funcModifiers)
        {
            var ins = Activator.CreateInstance(item) as FuncModiferBase;
            if (ins != null)
            {
                allFuncModifiers.Add(ins.AttriType, ins);
            }
        }

        fileString += "读取修改功能性放大系数的类,总数" + allFuncModifiers.Count.ToString() + "\n";
    }

    private static void InitSpecialEnemySpawner(ref string fileString)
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
                allSpecialSpanwer.Add(ins.enemyID, ins);
            }
        }

        fileString += "读取刷怪机的类,总数" + allSpecialSpanwer.Count.ToString() + "\n";
    }

    private static void InitAllTimerFunc(ref string fileString)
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
                allTimerFuncs.Add(ins.title, ins);
            }
        }

        fileString += "读取时间点方法,总数" + allTimerFuncs.Count.ToString() + "\n";
    }
}
