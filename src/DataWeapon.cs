/*
 * Plain data holders for weapons. WeaponInfo carries one weapon's base stats and WeaponLevelInfo
 * carries one level's boosts. Both are public-field classes marked Serializable, so Unity can
 * serialize their fields.
 */
using UnityEngine;
using System;
using Sirenix.OdinInspector;
using Excel;

[Serializable]
public class WeaponInfo
{
	public int id;
    public string name;
	/// <summary>
	/// This is an array, so one weapon can hold several base values; nothing here fixes its length,
	/// and it stays null until something assigns it.
	/// </summary>
	public float[] BaseValue;
    public float BaseCD;
    public int BasePuncture;
    public float BasePushForce;
    public float BaseDUR;
    public float BaseShotSpd;
    public int BaseShotNum;
	public float BaseAoe;						
    public string resourcePic;						
    public string des;
    public int versionLock;
    public int maxLevel;
    public int needWeapon;
    public int needPassive;
	
	/// <summary>
	/// The empty parameterless constructor leaves every field at its default: zero for numbers,
	/// null for strings and arrays.
	/// </summary>
	public WeaponInfo()
	{
	}
	
}
[Serializable]
public class WeaponLevelInfo
{
	public int id;
    public int level;
    public int projectileBoost;
	public int areaBoost;

    public int valueBoost;
    public float CDReduction;
    public int penetraBoost;
    public int flySpdBoost;
	public float durationBoost;
	public string des;
	
	public WeaponLevelInfo()
	{
	}
	
}
