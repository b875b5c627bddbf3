/*
 * Bootstraps the game as a singleton and drives scene-level flow. Init sets up tables, events,
 * GameData, the SDK and ads, then either loads a save on worker threads through LoadDataCo or
 * marks loading done at once. FinishInit waits on finishLoadProcess before initializing session
 * data and UI and setting isInit. Each scene load waits on isInit before opening the menu or
 * battle form. The same object also pauses the game, saves on quit or focus loss, shows rewarded
 * ads and keeps the deadline events stored in baseInfo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DefaultNamespace;
using UnityEngine;

using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;

public class GameManager : Singleton<GameManager>
{
    public GameConfigData gameConfig;//先改这个
    //开局初始化加载一下，这时候还不能播放音乐等
    public bool InitLoadInScene;
    //是否初始化完成
    public bool isInit;
    [HideInInspector]
    public CountSystem countSystem;
    public GameData gd;
    public bool finishLoadProcess;
    /// <summary>
    /// 游戏大状态切换
    /// 菜单，游戏，暂停菜单
    /// </summary>
    public GameStat gameStat;
    [HideInInspector]public float UIBottomOffset;
    [HideInInspector] public float UITopOffset;
    public bool isPause = false;

    

    protected override void Awake()
    {
        base.Awake();
        // In build index 0, control goes to StartScene instead of starting Init here; every other
        // scene starts it directly.
        if (SceneManager.GetActiveScene().buildIndex==0)
        {
            FindObjectOfType<StartScene>().UponLoadInOpeningScene();
        }
        else
        {
            StartInit();
        }
        
    }


    public void StartInit()
    {
        // Init runs only when this object is the current Instance, so a second GameManager does
        // nothing here.
        if (Instance == this)
        {
            Init();
        }
    }
    //以下是初始化流程
    public override void Init()
    {
        // A failed signature check logs the hashes and quits before any other setup.
        if (!SignatureVerify.IsCorrect())
        {
            Debug.Log($"签名信息: HashCode:{SignatureVerify.currentHash}\t MD5:{SignatureVerify.myMD5} 签名不符");
            Application.Quit();
            return;
        }

        // Reset so that FinishInit waits until LoadDataCo or the no-save branch sets it.
        finishLoadProcess = false;
        //锁定帧率
        Application.targetFrameRate = 30;
        //不在后台运行
        Application.runInBackground = false;

        base.Init();
        //先读取外部表格
        DBase.Init();
        EventManager.Init();
        // GameData is created after DBase.Init because BaseInfo.Init reads DBase.AllRoles.
        gd = new GameData();
        gd.Init();
        SDKInit.Init();
        
        
        gameObject.AddComponent<MopubAdManager>().Init();

        countSystem = GetComponent<CountSystem>();
        SceneManager.sceneLoaded += OnSceneLoaded;
        // A save is read only when a config exists, the config does not ask for a new save, and
        // the file is present. Otherwise the defaults from gd.Init stand and loading counts as
        // finished at once.
        if (gameConfig!=null&&!gameConfig.isCreateNewSaveData&&SaveLoadManager.HasSaveFile())
        {
            StartCoroutine(LoadDataCo());
        }
        else
        {
            finishLoadProcess = true;
        }
        // Started in both branches; it polls finishLoadProcess every frame.
        StartCoroutine(FinishInit());
    }

    /// <summary>
    /// 等待主存档读取，超时则读取后备存档
    /// </summary>
    /// <returns></returns>
    private IEnumerator LoadDataCo()
    {
        // Waits 4 s for the main file. If it has not finished, the backup is loaded instead, and
        // after 2 more seconds loading is marked finished whatever the outcome. Only the first
        // load to finish before that mark reaches gd.
        new Thread(SaveLoadManager.LoadData).Start();
        yield return new WaitForSeconds(4);
        if (!finishLoadProcess)
        {
            new Thread(SaveLoadManager.LoadBackUpData).Start();
        }
        yield return new WaitForSeconds(2);
        lock (SaveLoadManager.loadLock) finishLoadProcess = true;
    }

    private IEnumerator FinishInit()
    {
        while (!finishLoadProcess)
        {
            yield return null;
        }
        
        if (FindObjectOfType<TutorialManager>())
            FindObjectOfType<TutorialManager>().Init();
        // Session data is built fresh here after the load and never comes from the save.
        gd.tData.Init();
        SetSaveZoneOffset();
        
        Singleton<UImanager>.Instance.Init();
        // Setting isInit releases any OpenCo that is waiting from a scene load.
        isInit = true;
        if(SceneManager.GetActiveScene().buildIndex == 0)
            FindObjectOfType<StartScene>().StartOpening();
        
        UponLogin();

    }

    #region 场景加载

    /// <summary>
    /// Holds the pending OpenCo so that a newer scene load can cancel it.
    /// </summary>
    private Coroutine opencoroutine;
    
    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        Debug.Log($"<color=cyan>[系统]加载到场景 {scene.buildIndex}</color>");
        
        FunctionScript.Unload(true);
        // Stopping the earlier opener means only the latest scene's UI opens once init completes.
        if(opencoroutine != null)StopCoroutine(opencoroutine);
        opencoroutine = StartCoroutine(OpenCo(scene));
    }

    private IEnumerator OpenCo(Scene scene)
    {
        while (!isInit)
        {
            yield return null;
        }
        // Restores normal time, undoing a timeScale of 0 left over from PauseGame.
        Time.timeScale=1;
        // Build index 1 is the menu and index 2 the battle scene, matching ChangeScene. Any other
        // index opens nothing but still sets InitLoadInScene.
        switch(scene.buildIndex)
        {
            case 1:
                UponLoadInMenuScene();
                break;
            case 2:
                UponLoadInGameScene();
                break;
        }

        // From here on, OnApplicationFocus reacts to focus changes.
        InitLoadInScene = true;
    }

    private void UponLoadInMenuScene()
    {
        //关闭所有系统运行在背景的计时
        countSystem.Init();
        Singleton<UImanager>.Instance.OpenUIForm(UIFormInfo.MenuForm, null);
        // Tutorial section 1 runs once tutorial 0 is in finishTutorials; otherwise section 0 runs.
        Singleton<TutorialManager>.Instance.ExcuteTutorialSection(gd.baseInfo.finishTutorials.Contains(0)?1:0);
        FunctionScript.PlaySAM(28);
        
        //玩家最后活跃时间
        Dictionary<string, object> u_kv=new Dictionary<string, object>();
        u_kv.Add(UserAnalyticsSystem.active_time,DateTime.UtcNow);
        UserAnalyticsSystem.UserSet(u_kv, true);
        //app版本
        Dictionary<string, object> u_kvVersion=new Dictionary<string, object>();
        // Underscores are stripped from the version, so 1_2_3 becomes 123.
        u_kvVersion.Add(UserAnalyticsSystem.Property_User_appversion,gameConfig.versionID.Replace("_",""));
        UserAnalyticsSystem.UserSet(u_kvVersion, true);
        //游戏名称
        Dictionary<string, object> u_kvName=new Dictionary<string, object>();
        u_kvName.Add(UserAnalyticsSystem.Property_Game_Name,gameConfig.gameName);
        UserAnalyticsSystem.UserSet(u_kvName, true);
    }

    private void UponLoadInGameScene()
    {
        Singleton<UImanager>.Instance.OpenUIForm(UIFormInfo.BattleSceneForm, null);
        FunctionScript.PlaySAM(29);
        FindObjectOfType<InGameTutorial>().Init();
    }

    #endregion

    #region 状态机

    /// <summary>
    /// Lets code outside MonoBehaviours run coroutines on this object; ChangeScene's
    /// StopAllCoroutines stops these too.
    /// </summary>
    public Coroutine StartExternalCoroutine(IEnumerator routine)
    {
        return StartCoroutine(routine);
    }

    public void StopExternalCoroutine(Coroutine cor)
    {
        if(cor!=null)StopCoroutine(cor);
    }
    
    public void ChangeGameStat(GameStat s)
    {
        gameStat = s;
        Debug.Log($"<color=cyan>[系统]游戏状态变为 {gameStat}</color>");
    }

    public void ChangeScene(bool toBattle)
    {
        // Stops every coroutine on this object, including a waiting OpenCo, before the UI is
        // cleared. LoadScene completes after this frame, so gameStat changes before OnSceneLoaded
        // runs.
        StopAllCoroutines();
        Singleton<UImanager>.Instance.Clear();
        if (toBattle)
        {
            SceneManager.LoadScene(2);
            ChangeGameStat(GameStat.Battle);
        }
        else
        {
            SceneManager.LoadScene(1);
            ChangeGameStat(GameStat.Menu);
        }
    }

    #endregion
    
    #region 广告
    /// <summary>
    /// 需要播放视频
    /// </summary>
    /// <param name="finalAct"></param>
    /// <param name="adSource"></param>
    public void WatchAD(Action finalAct,Dictionary<string, object> adSource)
    {
        // With no config, or with ads turned off, the reward runs at once; the click is logged in
        // both branches.
        if (gameConfig == null || !gameConfig.isADActive)
        {
            finalAct?.Invoke();
            UserAnalyticsSystem.Event(UserAnalyticsSystem.Event_click_button,adSource,false);
            return;
        }
        
        
        UserAnalyticsSystem.Event(UserAnalyticsSystem.Event_click_button,adSource,false);
        // The callback handed to the ad counts one watched ad before running finalAct.
        AdBase.Instance.ShowRewardedAdVideo(()=>
        {
            //统计广告的观看数量
            Dictionary<string, object> u_kv=new Dictionary<string, object>();
            u_kv.Add(UserAnalyticsSystem.Property_User_adAmount,1);
            UserAnalyticsSystem.UserAdd(u_kv);
            
            finalAct?.Invoke();
        },adSource);

    }

    #endregion

    private void SetSaveZoneOffset()
    {
        // Safe-area insets are converted to a 1080-pixel-wide reference, where r is the screen
        // width over 1080. A 1440-wide screen with safeArea.y 96 gives r of 1.333 and a
        // UIBottomOffset of 72. The top offset is the space above the safe area, scaled the same
        // way.
        var r =   Screen.width/1080f;
        var safeArea = Screen.safeArea;
        UIBottomOffset = ((safeArea.y))/r;
        UITopOffset = (Screen.height - safeArea.height-safeArea.y)/r;

    }

    private void UponLogin()
    {
        // Resetting startTime makes PlayTime and the next SaveData count from this moment; this
        // runs at first start and on each return to focus.
        gd.tData.startTime = DateTime.UtcNow;
        
        //总统计
        Dictionary<string, object> u_kv=new Dictionary<string, object>();
        u_kv.Add(UserAnalyticsSystem.Property_User_laststarttime,DateTime.UtcNow);
        UserAnalyticsSystem.UserSet(u_kv,false);
        
        UserAnalyticsSystem.Event(UserAnalyticsSystem.Event_login);
        
        
        
    }

    public void PauseGame(bool pause,string source)
    {
        isPause = pause;
        // A timeScale of 0 stops time-driven play, while enemy animators are paused separately
        // through each live enemy.
        Time.timeScale = pause?0:1;
        if(EnemySpawner.instance)
            EnemySpawner.instance.liveEnemies.ForEach(x=>x.PauseAnimator(isPause));
        
        Debug.Log($"<color=cyan>{source}改变游戏暂停状态为{pause}</color>");
    }
    
    
    private void OnApplicationQuit()
    {
        // Quitting saves the same way losing focus does, but without the InitLoadInScene guard.
        SaveLoadManager.SaveData();
        UserAnalyticsSystem.Event(UserAnalyticsSystem.Event_logout);
    }

    private void OnApplicationFocus(bool focusStatus)
    {
        if (!isInit)return;
        Debug.Log("PauStat  "+focusStatus.ToString());
        //开局也会触发这个函数，如果开局小于0.1s就要振动，就拿这个挡一下
        if(!InitLoadInScene)return;
        
        

        //退到后台，会触发这个函数
        if (!focusStatus)//退出
        {
            // SaveData folds elapsed play time into totalTime and restarts startTime, and
            // UponLogin restarts it again on return, so time spent in the background is not
            // counted.
            SaveLoadManager.SaveData();
            UserAnalyticsSystem.Event(UserAnalyticsSystem.Event_logout);
        }
        else
        {
            //回到游戏
            UponLogin();
            FunctionScript.Unload(false);
        }
    }

    #region 事件列表
    
    /// <summary>
    /// 定点事件
    /// </summary>
    /// <param name="title"></param>
    /// <param name="deadLine"></param>
    public void SetDeadLine(string title,DateTime deadLine)
    {
        // An existing title is replaced by a new event rather than edited, which also refreshes
        // its string copy.
        if (gd.baseInfo.impromptuEvents.ContainsKey(title))
        {
            Debug.Log($"<color=cyan>改变事件点时间，{title}截止日期从{gd.baseInfo.impromptuEvents[title].dl_TriggerTime}变为{deadLine}</color>");
            gd.baseInfo.impromptuEvents[title]=new FixTimeEvent(title,deadLine);
        }
        else
        {
            gd.baseInfo.impromptuEvents.Add(title,new FixTimeEvent(title,deadLine));
            Debug.Log($"<color=cyan>添加事件点：{title}，截止为{deadLine}</color>");
        }
    }

    public void RemoveDeadLine(string title)
    {
         // Removing an unknown title does nothing.
         if(!gd.baseInfo.impromptuEvents.ContainsKey(title))return;
        gd.baseInfo.impromptuEvents.Remove(title);
        Debug.Log("<color=cyan>移除事件点："+title+"</color>");
    }

    
    #endregion


    //创一个广告奖励
    public void CreateAnADReward()
    {
        // The flag is stored in baseInfo and stays set; the pop-up opens at once only in the menu
        // scene, build index 1.
        gd.baseInfo.isMenuPopADReady = true;
        if (SceneManager.GetActiveScene().buildIndex == 1)
        {
            Singleton<UImanager>.Instance.OpenUIForm(UIFormInfo.ADPopOutForm, null);
        }
    }
}
