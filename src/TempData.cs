/*
 * Per-session state that is not written to the save: a temporary modifier, the session start time,
 * weapons split by needPassive, and the joystick setting read from player prefs.
 */
using System.Collections.Generic;
using UnityEngine;
using DefaultNamespace;

public class TempData
{
    public DataModifier modifer;
    public System.DateTime startTime;

    public Dictionary<int,WeaponInfo> normalWeapon = new Dictionary<int,WeaponInfo>();
    public Dictionary<int,WeaponInfo> superWeapon = new Dictionary<int,WeaponInfo>();

    public bool JoyStickOn
    {
        get=>joyStick;
        set
        {
            joyStick = value;
        }
    }
    private bool joyStick;
    
    public bool isEnhancedBox;
    
    public void Init()
    {
        modifer = new DataModifier();
        
        foreach (var kv in DBase.AllWeapons)
        {
            // needPassive above 0 puts a weapon in superWeapon, and anything else goes to
            // normalWeapon. Add throws on a key already present, so Init must run only once.
            if (kv.Value.needPassive > 0)
                superWeapon.Add(kv.Key,kv.Value);
            else
                normalWeapon.Add(kv.Key,kv.Value);
        }
        joyStick = PlayerPrefsManager.GetJoyStick();
    }
    
}
