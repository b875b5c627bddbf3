using System;
using System.Collections;
using System.IO;
using System.Reflection;
using MopubNS;
using ThinkingAnalytics;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The game keeps static state: every test runs alone, one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Shared by the job tests: the committed workbook is imported once into a temp package folder and
/// the tables loaded once (DBase adds to static dictionaries). Each test then boots the game: the
/// scene's GameManager wakes and is refused by the signature check, and the test does what Init
/// does behind that check.
/// </summary>
public static class TestGame
{
    public static readonly string Root = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
    public static string Persistent => Root + "/persistent";

    // The game keeps its paths in static fields: they are pointed at the temp package before any test runs.
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void SetPaths()
    {
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Root + "/data");
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Persistent);
        Directory.CreateDirectory(Persistent);
    }

    // The committed workbook, found from this file's own place in the checkout.
    public static string Workbook => Path.GetFullPath(Path.GetDirectoryName(Source()) + "/../data/GameTables.xlsx");

    static string Source([System.Runtime.CompilerServices.CallerFilePath] string path = "") => path;

    private static bool imported;

    public static void Touch()
    {
        if (imported) return;
        imported = true;
        Program.Import(Workbook);
        DBase.Init();
    }

    /// <summary>
    /// Loads <paramref name="scene"/> holding the GameManager object (GameManager, CountSystem, the
    /// host's settings asset with a preset), the UI manager with its two canvases and whatever
    /// <paramref name="build"/> adds; the licence check refuses, then Init's work behind it runs
    /// (GameManager's own LoadDataCo, FinishInit and OnSceneLoaded included) until the game is initialised.
    /// With <paramref name="keepSave"/> the last game's save files and PlayerPrefs stay, as on a restart.
    /// </summary>
    public static GameManager Boot(int scene = 1, Action<GameConfigData> preset = null, Action build = null, bool keepSave = false)
    {
        Touch();
        EngineHost.Reset();
        UnityEngine.Random.InitState(1);
        UImanager.allUIDic.Clear();
        MopubSdk.ResetForTests();
        ThinkingAnalyticsAPI.ResetForTests();
        if (!keepSave)
        {
            foreach (var f in Directory.GetFiles(Persistent)) File.Delete(f);
            PlayerPrefs.DeleteAll();
        }

        var config = Program.Settings();
        (preset ?? (c => c.SetEditorDebugMode()))(config);
        GameManager gm = null;
        EngineHost.SetSceneBuilder(scene, () =>
        {
            var go = new GameObject("GameManager");
            go.AddComponent<CountSystem>();
            gm = go.AddComponent<GameManager>();
            gm.gameConfig = config;
            var ui = new GameObject("UImanager").AddComponent<UImanager>();
            ui.allCanvases = new System.Collections.Generic.Dictionary<UILayer, Canvas>
            {
                { UILayer.Main, Child<Canvas>(ui, "MainCanvas") },
                { UILayer.PopOut, Child<Canvas>(ui, "PopOutCanvas") },
            };
            ui.staticFormCrossScene = new System.Collections.Generic.List<UIFormInfo>();
            build?.Invoke();
        });
        SceneManager.LoadScene(scene);
        Assert.False(gm.isInit);
        Assert.True(EngineHost.QuitRequested);

        // Init's body behind the signature check (the tables are already loaded).
        EventManager.Init();
        gm.gd = new GameData();
        gm.gd.Init();
        SDKInit.Init();
        gm.gameObject.AddComponent<MopubAdManager>().Init();
        gm.countSystem = gm.GetComponent<CountSystem>();
        SceneManager.sceneLoaded += (Action<Scene, LoadSceneMode>)Delegate.CreateDelegate(
            typeof(Action<Scene, LoadSceneMode>), gm, "OnSceneLoaded");
        bool loading = !config.isCreateNewSaveData && SaveLoadManager.HasSaveFile();
        gm.finishLoadProcess = !loading;
        if (loading) gm.StartCoroutine((IEnumerator)Call(gm, "LoadDataCo"));
        gm.StartCoroutine((IEnumerator)Call(gm, "FinishInit"));
        Call(gm, "OnSceneLoaded", SceneManager.GetActiveScene(), LoadSceneMode.Single);
        // The loading threads run in real time: while they run, frames pass at the device's pace.
        Assert.True(EngineHost.RunUntil(() =>
        {
            if (loading) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(EngineHost.FrameStep));
            return gm.isInit && gm.InitLoadInScene;
        }, 10f));
        return gm;
    }

    /// <summary>Calls a method by name, private ones included, as Unity's messages and the inspector's buttons do.</summary>
    public static object Call(object target, string method, params object[] args)
    {
        var type = target as Type ?? target.GetType();
        for (; type != null; type = type.BaseType)
        {
            var m = type.GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly);
            if (m != null) return m.Invoke(target is Type ? null : target, args);
        }
        throw new MissingMethodException(method);
    }

    /// <summary>Sets a field by name, private and serialized ones included, as the inspector does.</summary>
    public static void Set(object target, string field, object value)
    {
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var f = type.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (f != null) { f.SetValue(target, value); return; }
        }
        throw new MissingFieldException(field);
    }

    public static T Get<T>(object target, string field)
    {
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var f = type.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly);
            if (f != null) return (T)f.GetValue(target);
        }
        throw new MissingFieldException(field);
    }

    /// <summary>A child object under <paramref name="parent"/> (a UI one when it has a RectTransform) with component T.</summary>
    public static T Child<T>(Component parent, string name) where T : Component
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform, false);
        return typeof(T) == typeof(Transform) || typeof(T) == typeof(RectTransform) ? go.GetComponent<T>() : go.AddComponent<T>();
    }
}
