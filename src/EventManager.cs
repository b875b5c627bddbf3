/*
 * Keeps a static map from event code strings to the MonoBase listeners registered for them, and
 * dispatches sent events to each listener's Execute in registration order. Init must run before
 * any other member, because the map is null until it does. A listener may appear at most once per
 * code, but under any number of codes.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using System;
using System.Linq;
using System.Net.NetworkInformation;

public static class EventManager
{
    private static Dictionary<string, List<MonoBase>> registedEvents;

    /// <summary>
    /// 初始化
    /// </summary>
    public static void Init()
    {
        registedEvents = new Dictionary<string, List<MonoBase>>();
        
        Debug.Log("事件管理器注册完毕");
    }
    
    public static void ClearEvents()
    {
        // Clears registrations but keeps the same dictionary, so no new Init is needed.
        registedEvents.Clear();
    }
    
/// <summary>
/// 注册事件
/// </summary>
    public static void RegisterEvent(string eventCode, MonoBase mono)
    {
        if (registedEvents.ContainsKey(eventCode))
        {
            var list = registedEvents[eventCode];

            // A repeat is logged as an error and ignored, so a listener is never called twice for
            // one send.
            if (list.Contains(mono))
            {
                Debug.LogError($"{mono.name}'event{eventCode}has been registed");
                return;
            }
            
            list.Add(mono);
        }
        else
        {
            registedEvents.Add(eventCode, new List<MonoBase>() { mono });
        }
    }

    public static void RegisterEvent(string[] eventCodes, MonoBase mono)
    {
        for (int i = 0; i < eventCodes.Length; ++i)
        {
            RegisterEvent(eventCodes[i],mono);
        }
    }

    /// <summary>
    /// 单个删除事件
    /// </summary>
    public static void RemoveEvent(string code, MonoBase mono)
    {
        if (!registedEvents.ContainsKey(code))
        {
            Debug.Log(code);
            Debug.LogError("No Such Event");
            return;
        }

        var listeners = registedEvents[code];

        // The code is dropped only when its last listener is the one removed.
        if (listeners.Count == 1 && listeners[0] == mono)
        {
            registedEvents.Remove(code);
        }
        else
        {
            // With listeners [A, B], removing A leaves [B]; removing B next hits the branch above
            // and drops the code. Removing an unregistered listener changes nothing.
            listeners.Remove(mono);
        }
    }

    /// <summary>
    /// 批量事件移除
    /// </summary>
    public static void RemoveEvent(string[] codes, MonoBase mono)
    {
        for (int i = 0; i < codes.Length; ++i)
        {
            RemoveEvent(codes[i], mono);
        }
    }
    
    public static void OnSendEvent(string code, object args = null)
    {
        if (!registedEvents.ContainsKey(code))
        {
            return;
        }

        // A copy is walked, so a listener may register or remove itself while it handles the event.
        foreach (var item in registedEvents[code].ToList())
        {
            item.Execute(code,args);
        }
    }
}
