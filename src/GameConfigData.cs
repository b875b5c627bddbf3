/*
 * Editor asset holding startup switches: tutorial, cheat tool, new save, timer recording, ads,
 * ShuShu analytics and save encryption, plus version, language, package, game name and channel.
 * Each of the four Set*Mode methods only rewrites the boolean flags. Release turns on tutorial,
 * ads, ShuShu and encryption with cheats off. Mobile debug matches release but allows cheats. Dev
 * disables tutorial, ads and ShuShu while keeping cheats and encryption. Editor debug disables all
 * of those except cheats and turns on isRecordTimer. All four reset isCreateNewSaveData to false.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(fileName = "GameConfigData", menuName = "自建数据/游戏启动参数")]
public class GameConfigData : SerializedScriptableObject
{
    public bool isTutorial;

    public bool isCheatToolAllowed;

    /// <summary>
    /// 纯属调试用
    /// </summary>
    public bool isCreateNewSaveData;

    public bool isRecordTimer;



    public string versionID;

    public LanguageType languageType;

    public enum PackageUse
    {
        /// <summary>
        /// 预创建空间下的测试
        /// </summary>
        乐游测试,
        /// <summary>
        /// 发行安卓测试 如Vivo等
        /// </summary>
        其他发行测试
    }
    public PackageUse packageUSE;

    public string gameName;

    string packageName = "com.prirotor.vamsur.gn";

    public AppChannel myChannel;

    //以下为功能开发的渠道设置
    [Header("分析工具")]
    public bool isADActive;
    public bool isShuShuActive;

    public bool isEncryptSaveData;



    public void SetReleaseMode()
    {
        isTutorial = true;
        isCheatToolAllowed = false;
        isRecordTimer = false;
        isCreateNewSaveData = false;

        isADActive = isShuShuActive = isEncryptSaveData = true;
    }

    /// <summary>
    /// 用于安卓手机上测试 内部版本号是development build的需求
    /// </summary>
    public void SetMobileDebugMode()
    {
        isTutorial = true;
        isCheatToolAllowed = true;
        isRecordTimer = false;
        isCreateNewSaveData = false;

        isADActive = isShuShuActive = isEncryptSaveData = true;
    }

    /// <summary>
    /// 用于PC测试模式
    /// </summary>
    public void SetDevMode()
    {
        isTutorial = false;
        isCheatToolAllowed = true;
        isRecordTimer = false;
        isCreateNewSaveData = false;

        isADActive = isShuShuActive = false;
        isEncryptSaveData = true;
    }

    /// <summary>
    /// 用于PC和android手机 检查数据是否写正确 关闭一切上传
    /// </summary>
    public void SetEditorDebugMode()
    {
        isTutorial = false;
        isCheatToolAllowed = true;
        isRecordTimer = true;
        isCreateNewSaveData = false;

        isADActive = isShuShuActive = isEncryptSaveData = false;
    }
}
