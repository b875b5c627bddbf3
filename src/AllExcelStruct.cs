/*
 * Serializable data shapes for table rows: each All…Struct wrapper holds one public items list of
 * row objects, so a whole table has a single object root, which Unity's JsonUtility needs because
 * it cannot read a bare list. The lists are created empty rather than null, so a fresh wrapper
 * reports zero rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

#region Monster
/// <summary>
/// Monster 结构
/// </summary>
[Serializable]
public class AllMonsterStruct
{
    public List<MonsterInfo> items = new List<MonsterInfo>();
}
#endregion

#region Spawner
/// <summary>
/// Spawner 结构
/// </summary>
[Serializable]
public class AllSpawnerStruct
{
    public List<SpawnerInfo> items = new List<SpawnerInfo>();
}
#endregion

#region CharacterLV
/// <summary>
/// CharacterLV 结构
/// </summary>
[Serializable]
public class CharLvlInfo
{
    public int level;
    /// <summary>
    /// Pairs with level in the same row; nothing here enforces ordering or uniqueness of levels.
    /// </summary>
    public int needEXP;
}
[Serializable]
public class AllCharLvlStruct
{
    public List<CharLvlInfo> items = new List<CharLvlInfo>();
}
#endregion

#region Role
/// <summary>
/// Role 结构
/// </summary>
[Serializable]
public class AllRoleStruct
{
    public List<RoleInfo> items = new List<RoleInfo>();
}
#endregion

#region Trait
/// <summary>
/// Trait结构
/// </summary>
[Serializable]
public class AllTraitStruct
{
    public List<TraitInfo> items = new List<TraitInfo>();
}
#endregion

#region Passive
/// <summary>
/// 被动技能信息
/// </summary>
[Serializable]
public class PassiveInfo
{
    public int id;
    /// <summary>
    /// 0被动,1武器
    /// </summary>
    public int type;
    public string name;
    public int level;
    /// <summary>
    /// The field shares its enum type's name; Unity serializes by field name, so renaming it
    /// changes the data key.
    /// </summary>
    public AttriType AttriType;
    public int isFill;
    public float proNum;
    public string des;
}
[Serializable]
public class AllPassiveStruct
{
    public List<PassiveInfo> items = new List<PassiveInfo>();
}
#endregion

#region Weapon
/// <summary>
/// Weapon 结构
/// </summary>
[Serializable]
public class AllWeaponStruct
{
    public List<WeaponInfo> items = new List<WeaponInfo>();
}
#endregion

#region WeaponLevel
[Serializable]
public class AllWeaponLevelStruct
{
    public List<WeaponLevelInfo> items = new List<WeaponLevelInfo>();
}
#endregion
