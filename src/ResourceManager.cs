/*
 * Loads assets from Resources folders, either through a LoadedResourceType mapped to a folder or
 * through an explicit path. Sync loads return the asset; async loads run a coroutine on
 * GameManager and hand the asset to a callback. Both log a missing path and still return or pass
 * null.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class ResourceManager
{
    /// <summary>
    /// A type missing from this map makes the type-based overloads throw KeyNotFoundException.
    /// </summary>
    private static Dictionary<LoadedResourceType, string> resourcePath =
        new Dictionary<LoadedResourceType, string>
        {
            {LoadedResourceType.Prefab, "Prefabs"},
            {LoadedResourceType.Enemy, "Prefabs/Enemy"},
            {LoadedResourceType.SFX, "Sound"},
            {LoadedResourceType.Music, "Music"},
            {LoadedResourceType.Icon, "Icons"},
            {LoadedResourceType.UI, "Prefabs/UI"},
            {LoadedResourceType.WeaponIcon, "Icons/Weapons"},
        };

    public static T LoadFromResource<T>(LoadedResourceType resourceType, string fileName) where T : Object
    {
        return LoadFromResource<T>(resourcePath[resourceType], fileName);
    }

    public static T LoadFromResource<T>(string path, string fileName) where T : Object
    {
        // Folder and file name are joined with Path.Combine, so WeaponIcon with the name Sword
        // gives Icons/Weapons/Sword, using the platform separator.
        string filePath = Path.Combine(path, fileName);
        var asset = Resources.Load<T>(filePath);
        if (asset == null)
        {
            Debug.LogError(filePath+"是无效路径");
        }
        return asset;
    }

    public static void LoadFromResourceAsync<T>(LoadedResourceType resourceType, string fileName, System.Action<T> act)
        where T : Object
    {
        LoadFromResourceAsync<T>(resourcePath[resourceType], fileName, act);
    }

    public static void LoadFromResourceAsync<T>(string path, string fileName,
        System.Action<T> act) where T : Object
    {
        // A static class cannot start coroutines, so this borrows GameManager's.
        Singleton<GameManager>.Instance.StartExternalCoroutine(LoadByAsync(path, fileName, act));
    }

    private static IEnumerator LoadByAsync<T>(string path, string fileName,
        System.Action<T> act) where T : Object
    {
        string filePath = Path.Combine(path, fileName);
        ResourceRequest request = Resources.LoadAsync<T>(filePath);

        // Polls once per frame until the load finishes.
        while (!request.isDone)
        {
            yield return null;
        }

        if (request.asset == null)
        {
            Debug.LogError(filePath+"是无效路径");
        }


        // The callback runs even on failure and then receives null; a loaded asset that is not of
        // type T also arrives as null.
        act?.Invoke(request.asset as T);
    }
}
