/*
 * Holds one monster type's stats as public fields in a Serializable class; the empty constructor
 * leaves them at defaults.
 */
using UnityEngine;
using System;
using Sirenix.OdinInspector;
using Excel;

[Serializable]
public class MonsterInfo
{
    public int monsterID;					
    public float baseSpeed;					
    public float baseHP;					
    public int isLevelHP;
    public int baseDMG;						
    public int isElite;						
    public int EXP;							
    public int baseRepel;
	
	public MonsterInfo()
	{
	}
	
}
