/*
 * Instance finds or creates the one T on first use, while Awake keeps the first copy, destroys
 * duplicates and keeps the survivor across scene loads.
 */
using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// 全局单例：场景里找不到时自动创建，先醒来的留下，重复的销毁，跨场景保留
/// </summary>
public class Singleton<T> : SerializedMonoBehaviour where T : Singleton<T>
{
    private static T instance;

    public static T Instance
    {
        get
        {
            // Unity's == treats a destroyed instance as null, so a destroyed instance is looked up
            // or created again.
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    // AddComponent runs Awake before this assignment, so the new object claims the
                    // field itself and survives scene loads.
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return instance;
        }
    }

    protected virtual void Awake()
    {
        // Instance may already point here when a caller found this object before its Awake ran.
        if (instance == null)
        {
            instance = (T)this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
    }

    public virtual void Init()
    {
    }
}
