// Stand-in for Unity (UnityEngine): scenes, async operations, Resources and Application.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal Scene(int index) { buildIndex = index; }
        public int buildIndex { get; }
        /// <summary>
        /// The name is built from the build index here (index 3 gives "Scene3"), whereas Unity
        /// returns the scene asset's own name.
        /// </summary>
        public string name => buildIndex < 0 ? "DontDestroyOnLoad" : "Scene" + buildIndex;
        public override string ToString() => name;
    }

    public static class SceneManager
    {
        internal static int activeIndex;
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        internal static void ResetState() { activeIndex = 0; sceneLoaded = null; }
        internal static void RaiseLoaded(Scene s, LoadSceneMode m)
        {
            var h = sceneLoaded;
            if (h == null) return;
            foreach (Action<Scene, LoadSceneMode> d in h.GetInvocationList())
                try { d(s, m); } catch (Exception e) { EngineHost.Log(e); }
        }
        public static Scene GetActiveScene() => new Scene(activeIndex);
        // Outside a frame (the host) the scene loads at once; inside a frame it loads at the end of that frame.
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!EngineHost.inFrame) EngineHost.LoadSceneNow(sceneBuildIndex, mode);
            else EngineHost.operations.Add(new SceneLoad(sceneBuildIndex, mode, true));
        }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new SceneLoad(sceneBuildIndex, mode, false);
            EngineHost.operations.Add(op);
            return op;
        }
    }

    internal sealed class SceneLoad : AsyncOperation
    {
        readonly int index; readonly LoadSceneMode mode; readonly bool immediate; int frames;
        public SceneLoad(int index, LoadSceneMode mode, bool immediate) { this.index = index; this.mode = mode; this.immediate = immediate; }
        internal override bool Tick()
        {
            if (!immediate && ++frames < 2) { progress = 0.5f; return false; }
            progress = 0.9f;
            if (!immediate && !allowSceneActivation) return false;
            EngineHost.LoadSceneNow(index, mode);
            Finish();
            return true;
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;
        internal virtual bool Tick() { Finish(); return true; } // called at the end of each frame until it returns true
        internal void Finish()
        {
            isDone = true; progress = 1f;
            try { completed?.Invoke(this); } catch (Exception e) { EngineHost.Log(e); }
        }
    }

    public sealed class ResourceRequest : AsyncOperation
    {
        internal Object loaded;
        public Object asset => isDone ? loaded : null;
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();
        internal static string Key(string path)
        {
            path = path.Replace('\\', '/').Trim('/');
            var ext = Path.GetExtension(path);
            // An extension of up to five characters is cut off, so "ui/icon.png" finds "ui/icon";
            // Unity expects the path without its extension.
            return ext.Length > 0 && ext.Length <= 5 ? path.Substring(0, path.Length - ext.Length) : path;
        }
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            if (path == null) return null;
            string key = Key(path);
            if (EngineHost.prefabs.TryGetValue(key, out var o) && o)
            {
                if (type.IsInstanceOfType(o)) return o;
                if (o is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
                if (o is Component c && type == typeof(GameObject)) return c.gameObject;
                return null;
            }
            // A Sprite or AudioClip path with no prefab gives a blank object, cached by type and
            // key so later loads return the same one; Unity gives null for a missing asset.
            if (type != typeof(Sprite) && type != typeof(AudioClip)) return null;
            if (placeholders.TryGetValue(type.Name + ":" + key, out var p) && p) return p;
            Object blank = type == typeof(Sprite) ? new Sprite() : new AudioClip();
            blank.name = key.Substring(key.LastIndexOf('/') + 1);
            return placeholders[type.Name + ":" + key] = blank;
        }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var rr = new ResourceRequest { loaded = Load(path, type) };
            EngineHost.operations.Add(rr);
            return rr;
        }
        /// <summary>
        /// Does nothing here, unlike Unity, which unloads the asset from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Finish(); return op; }
    }


    public static class Application
    {
        static string Env(string name, string fallback)
        {
            var v = Environment.GetEnvironmentVariable(name);
            return Path.GetFullPath(string.IsNullOrEmpty(v) ? fallback : v).Replace('\\', '/').TrimEnd('/');
        }
        public static string dataPath => Env("UNITY_DATA_PATH", "./UnityData");
        public static string streamingAssetsPath => dataPath + "/assets";
        public static string persistentDataPath { get { var p = Env("UNITY_PERSISTENT_DATA_PATH", "./UnityPersistent"); Directory.CreateDirectory(p); return p; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static bool isPlaying => true;
        public static void Quit()
        {
            foreach (var c in Object.FindObjectsOfType<MonoBehaviour>()) if (c.awoken) EngineMessages.Send(c, "OnApplicationQuit");
            EngineHost.QuitRequested = true;
        }
    }
}
