/*
 * Holds shared constants: the streaming-asset base path for each platform, the names of the data
 * tables, an event name, numeric settings and the trait colours. The static fields are set once,
 * when the class is first used.
 */
using UnityEngine;

public class Const
{
    public static readonly string streamAssetFolder_PC = Application.streamingAssetsPath + "/";
    /// <summary>
    /// Android keeps streaming assets inside the APK, so this path is a jar URL into its assets
    /// folder.
    /// </summary>
    public static readonly string streamAssetFolder_Android = "jar:file://" + Application.dataPath + "!/assets/";
    /// <summary>
    /// On iOS, streaming assets sit under the Raw folder of the app data path and are reached as a
    /// file URL.
    /// </summary>
    public static readonly string streamAssetFolder_IOS = "file://" + Application.dataPath + "/Raw/";

    public const string SValueFileName = "SValue_data";
    public const string MonsterFileName = "Monster_data";
    
    public const string CharLvlFileName = "CharLvl_data";
    public const string PassiveFileName = "Passive_data";
    public const string RoleFileName = "Role_data";
    public const string SAMFileName = "SAM_data";
    public const string SpawnerFileName = "Spawner_data";
    public const string TraitFileName = "Trait_data";
    public const string WeaponFileName = "Weapon_data";
    public const string WLevelFileName = "WeaponLevel_data";



    #region 事件
    
    public const string TEvent_ADEvent = "ADEvent";
    #endregion
    //数值
    public static int myHashCode = 667884172;
    public static string myMD5 = "a6fb7caecd80f187a6243d069358ea72";

    public static float baseMS = 1;
    
    //颜色控制
    public static Color lockedTraitCol = "#42413F".HexToColor();
    public static Color upgradedTraitCol = "#4669B2".HexToColor();
}
