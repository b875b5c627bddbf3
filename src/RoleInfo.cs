/*
 * Holds one role's starting stats as public fields in a Serializable class, so Unity can serialize
 * them; nothing here computes or checks the values.
 */
using UnityEngine;
using System;
using Sirenix.OdinInspector;
using Excel;

[Serializable]
public class RoleInfo
{
	public int id;
    public string name;
    public int baseHP;
    public float boostHP;
    public float HPRec;
    public int def;
    public float moveSpd;
    public float dmg;
    public float boostRange;
    public float projectileSpd;
    public float projectileDuration;
    public int projectileNum;
    public float cdr;
    public float boostExp;
    public float boostCoin;
    public float pickRange;
    /// <summary>
    /// This is a plain int; nothing in this class links it to a WeaponInfo id.
    /// </summary>
    public int weaponID;
    public string effect;
    public int versionLock;
    public int unlock;
	
	public RoleInfo()
	{
	}
	
}
