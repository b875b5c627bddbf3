/*
 * Holds one spawn entry's settings as public fields in a Serializable class; its array fields stay
 * null until something assigns them.
 */
using UnityEngine;
using System;
using Sirenix.OdinInspector;
using Excel;

[Serializable]
public class SpawnerInfo
{
    public int time;					
    /// <summary>
    /// monType and monProportion are separate arrays, and this class does not check that their
    /// lengths match.
    /// </summary>
    public int[] monType;					
    public float[] monProportion;					
    public int monNum;
    public int posNum;						
    public int cycle;						
    public int monThreshold;							
    public int atmoCycle;
    public int atmoNum;						
    public int eliteType;						
    public int[] specialType;							
    public int specialCycle;							
    public int specialTime;							
    public int[] specialNum;
    public int specialSelfKillSec;
	
	public SpawnerInfo()
	{
	}
	
}
