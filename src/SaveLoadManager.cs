using System;
using System.Collections.Generic;
using System.IO;
using DefaultNamespace;
using UnityEngine;

public static class SaveLoadManager
{
    public static string persistentDataPath = Application.persistentDataPath;
    private static SavedData savedData = null;

    public static bool isLoad;

    /// <summary>
    /// Held while a load is applied or loading is marked finished, so that only the first load
    /// reaches gd and none comes after the game has started from it.
    /// </summary>
    public static readonly object loadLock = new object();

    #region 存

    
    /// <summary>
    /// Moves elapsed session time into totalTime and restarts the session clock, so repeated saves
    /// do not count the same span twice.
    /// </summary>
    public static void SaveData(bool sendSinglePlayTime=true)
    {

        //保存退出时间
        PlayerPrefsManager.SetLastTime(FunctionScript.GetCurrentTime());

        savedData = new SavedData();
        GameData gd = GameManager.Instance.gd;
        // Elapsed time since the session started; it is sent to analytics in seconds and stored in
        // minutes.
        var elapsed = DateTime.UtcNow.Subtract(gd.tData.startTime);
        //统计每局游戏时间
        Dictionary<string,object> e_kv=new Dictionary<string, object>();
        e_kv.Add(UserAnalyticsSystem.Property_amount,elapsed.TotalSeconds);
        UserAnalyticsSystem.Event(UserAnalyticsSystem.Event_SinglePlayTime, e_kv,false);
        
        // Clamped at 0 so a start time in the future cannot lower the total.
        gd.baseInfo.totalTime +=Mathf.Max(0, (float) elapsed.TotalMinutes);
        // Must follow the addition above; otherwise the same interval would be counted again on
        // the next save.
        gd.tData.startTime = DateTime.UtcNow;
        
        //统计总游戏游玩时间
        Dictionary<string, object> u_kv=new Dictionary<string, object>();
        u_kv.Add(UserAnalyticsSystem.Property_User_playtime,gd.baseInfo.totalTime);
        UserAnalyticsSystem.UserSet(u_kv,false);

        savedData.baseInfo = gd.baseInfo;
        savedData.modifier = gd.modifier;
        savedData.versionID = GameManager.Instance.gameConfig.versionID;

        SerilizationTool.JsonSerilize(savedData,"Save",Application.persistentDataPath);
        Debug.Log("已成功保存");
    }

    #endregion
    
    #region 读

    /// <summary>
    /// Runs on a worker thread started by GameManager. The flag tells the waiting coroutine that
    /// the main file loaded; the backup is then refreshed from that file. A load that comes after
    /// loading has finished is dropped.
    /// </summary>
    public static void LoadData()
    {
        try
        {
            Debug.Log("找到存档 准备读取存档");
            SavedData sd = SerilizationTool.JsonDeserilize<SavedData>("Save",persistentDataPath);
            lock (loadLock)
            {
                if (GameManager.Instance.finishLoadProcess) return;
                GameManager.Instance.gd.LoadData(sd);
                Debug.Log("<color=cyan>读取主存档完毕</color>");
                GameManager.Instance.finishLoadProcess = true;
            }
            //读出来之后存个备份
            BackUpSaveData();
        }
        catch (Exception e)
        {
            // The error is logged and finishLoadProcess stays unset, so the waiting coroutine goes on to the backup.
            Debug.LogException(e);
        }
    }
    public static void LoadBackUpData()
    {
        try
        {
            Debug.Log("主文档出错 读取后备存档");
            // Like the main load, this runs on a worker thread, sets finishLoadProcess when done and
            // is dropped if loading has already finished.
            SavedData sd = SerilizationTool.JsonDeserilize<SavedData>("Save_BackUp",persistentDataPath);
            lock (loadLock)
            {
                if (GameManager.Instance.finishLoadProcess) return;
                GameManager.Instance.gd.LoadData(sd);
                Debug.Log("<color=cyan>读取后备存档完毕</color>");
                GameManager.Instance.finishLoadProcess = true;
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }
    public static bool HasSaveFile()
    {
        bool rt = SerilizationTool.HasJsonFile("Save",persistentDataPath);
        if(!rt)Debug.Log("找不到存档文件");
        return rt;
    }
    /// <summary>
    /// 把存档备份一下，防止存档时强制退出造成存档数据丢失的情况
    /// </summary>
    public static void BackUpSaveData()
    {
        //DebugData的读法
        string saveName = "Save"+(GameManager.Instance.gameConfig.isEncryptSaveData?"":"_Debug");
        string SaveBackUpName = "Save_BackUp"+(GameManager.Instance.gameConfig.isEncryptSaveData?"":"_Debug");
        string filePath =persistentDataPath+"/"+saveName+".json";
        string filePath_BackUp = persistentDataPath+"/"+SaveBackUpName+".json";
        // File.Copy does not overwrite, so the old backup is deleted first.
        if (File.Exists(filePath_BackUp))File.Delete(filePath_BackUp);
        File.Copy(filePath,filePath_BackUp);
        
    }
    #endregion


}
