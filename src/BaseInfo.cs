/*
 * Persistent player progress that is saved inside SavedData: gold, totalTime in minutes, trait
 * levels, unlocked and selected roles, deadline events and finished tutorials. Init adds every
 * role whose unlock is 0 and selects the first, so at least one such role must exist.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class BaseInfo
{
    public float totalTime=0;
    public int gold = 0;
    public Dictionary<int, int> traitLevel = new Dictionary<int, int>();
    public List<int> unlockChars = new List<int>();
    public int currentUseChar;
    public Dictionary<string, FixTimeEvent> impromptuEvents = new Dictionary<string, FixTimeEvent>();
    public List<int> finishTutorials = new List<int>();
    public bool isMenuPopADReady;
    public void Init()
    {
        traitLevel = new Dictionary<int, int>();
        //给全解锁的角色添加(目前是只有默认)
        foreach (var char_Kv in DBase.AllRoles)
        {
            if (char_Kv.Value.unlock==0)
                unlockChars.Add(char_Kv.Key);
        }
        currentUseChar = unlockChars[0];

    }



}
