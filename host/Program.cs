// The host's part: what the Unity player does for the opening scene, and what the missing editor
// window does for the importer. Nothing more.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    public static int Main(string[] args)
    {
        switch (args.Length > 0 ? args[0] : "")
        {
            case "start":
                return Start();
            case "import" when args.Length > 1:
                Import(args[1]);
                return 0;
            default:
                Console.Error.WriteLine("usage: host start | host import <workbook.xlsx>");
                return 2;
        }
    }

    /// <summary>Plays the opening scene on simulated time until the game quits.</summary>
    public static int Start()
    {
        EngineHost.SetSceneBuilder(0, BuildOpeningScene);
        SceneManager.LoadScene(0);
        var scene = Object.FindObjectOfType<StartScene>();
        bool splash = false, login = false;
        EngineHost.RunUntil(() =>
        {
            // What a player would see: the splash and the login panel coming and going.
            if (scene && splash != scene.splash_goodGame.gameObject.activeSelf)
                Console.WriteLine((splash = !splash) ? "[screen] splash shown" : "[screen] splash hidden");
            if (scene && login != scene.loginUI.gameObject.activeSelf)
                Console.WriteLine((login = !login) ? "[screen] login panel shown" : "[screen] login panel hidden");
            return EngineHost.QuitRequested;
        }, 60f);
        Console.WriteLine(EngineHost.QuitRequested ? "The game quit." : "The game is still running after 60 s.");
        return 0;
    }

    /// <summary>The settings asset as its .asset file holds it.</summary>
    public static GameConfigData Settings()
    {
        var config = ScriptableObject.CreateInstance<GameConfigData>();
        config.SetReleaseMode();
        config.versionID = "1_3_0";
        config.gameName = "Game";
        return config;
    }

    /// <summary>The opening scene's objects as the scene holds them.</summary>
    public static void BuildOpeningScene()
    {
        var manager = new GameObject("GameManager");
        manager.AddComponent<CountSystem>();
        manager.AddComponent<GameManager>().gameConfig = Settings();

        var canvas = new GameObject("StartScene", typeof(RectTransform));
        var start = canvas.AddComponent<StartScene>();
        start.title = Child(canvas, "title").transform;
        start.progressFill = Child(canvas, "progressFill").AddComponent<Slider>();
        start.fillImg = Child(canvas, "fillImg").AddComponent<Image>();
        start.ageNoteDetial = Child(canvas, "ageNoteDetial").transform;
        start.splash_goodGame = Child(canvas, "splash_goodGame").transform;
        start.loginUI = Child(canvas, "loginUI").AddComponent<MopLogin>().transform;
    }

    private static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name, typeof(RectTransform));
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    /// <summary>Runs the importer over the whole workbook, as the editor window's button does.</summary>
    public static void Import(string workbook)
    {
        Directory.CreateDirectory(Application.dataPath + "/Temp");
        Directory.CreateDirectory(Application.dataPath + "/Scripts");
        Directory.CreateDirectory(Application.streamingAssetsPath);
        ExcelProcess.ProcessExcel(Path.GetFullPath(workbook), false, 0, ExcelProcess.DataFileType.文档);
    }
}
