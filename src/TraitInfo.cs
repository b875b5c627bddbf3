/*
 * Holds one trait's data as public fields in a Serializable class; the empty constructor leaves
 * strings null and numbers zero.
 */
using UnityEngine;
using System;
using Sirenix.OdinInspector;
using Excel;

[Serializable]
public class TraitInfo
{
    public int id;
    public int type;
    public string talentName;
    public int talentLevel;
    public AttriType AttriType;
    public float talentProNum;
    public int talentCoin;
    public string des;
    public string picName;
    public string nailIconName;
	
	public TraitInfo()
	{
	}
	
}
