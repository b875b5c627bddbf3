/*
 * Runs a once-per-real-second loop that fires expired deadline events and then calls every
 * registered update action with the current time. Init must come after GameManager's game data
 * exists, since it caches gd and starts the loop. Expired entries in the impromptu event
 * dictionary are routed to DBase.allTimerFuncs by the part of their key before the first
 * underscore. Update actions are kept both in actList, keyed by a mark string for removal, and
 * combined into one multicast delegate, so the two must always change together.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Sirenix.Utilities;

public class CountSystem : MonoBehaviour
{
    private GameData gd;
    private Action<DateTime> updateAct;

    #region really needful functions

    public void Init()
    {
        gd = GameManager.Instance.gd;
        StartCoroutine(CountCo());
    }

    private Dictionary<string, Action<DateTime>> actList = new Dictionary<string, Action<DateTime>>();

    /// <summary>
    /// A repeated mark is ignored without invoking; a new action runs once right away, so callers
    /// see current values before the first tick.
    /// </summary>
    public void RegisterUpdateAction(Action<DateTime> _action, string markStr)
    {
        if (actList.ContainsKey(markStr))
        {
            return;
        }

        actList.Add(markStr, _action);
        updateAct += _action;

        _action.Invoke(FunctionScript.GetCurrentTime());
    }

    public void UnRegisterUpdateAct(string markStr)
    {
        if (!actList.ContainsKey(markStr))
        {
            return;
        }

        updateAct -= actList[markStr];
        actList.Remove(markStr);
    }

    public void ClearUpdateAct()
    {
        actList.Clear();
        updateAct = null;
    }

    #endregion

    /// <summary>
    /// check event is finished or not per Second ,and excute all update Action
    /// </summary>
    private IEnumerator CountCo()
    {
        // The realtime wait keeps the one-second tick running even when Time.timeScale is 0.
        WaitForSecondsRealtime oneSecond = new WaitForSecondsRealtime(1);

        List<string> titleTobeDeleted = new List<string>();
        // The dictionary reference is read once; the loop keeps checking this same instance.
        var impromptuEvents = gd.baseInfo.impromptuEvents;

        while (true)
        {
            CheckFinishedEvent(impromptuEvents, titleTobeDeleted);

            //excute all updateAct per second
            UpdateAct();

            //print action left
            if (GameManager.Instance.gameConfig.isRecordTimer)
            {
                PrintActlist();
            }

            yield return oneSecond;
        }
    }

    private void CheckFinishedEvent(Dictionary<string, FixTimeEvent> impromptuEvents, List<string> titleTobeDeleted)
    {
        //check whether any event involving anything is finished
        if (impromptuEvents.Count > 0)
        {
            foreach (var item in impromptuEvents)
            {
                TimeSpan left = item.Value.dl_TriggerTime.Subtract(FunctionScript.GetCurrentTime());

                if (GameManager.Instance.gameConfig.isRecordTimer)
                {
                    Debug.Log($"计时器: {item.Key}  剩余触发事件： {FunctionScript.PrintTime(left)}");
                }

                if (left.TotalSeconds <= 0)
                {
                    // Expired keys are only collected here and handled after the loop, so the
                    // dictionary is not changed while it is being enumerated.
                    titleTobeDeleted.Add(item.Key);
                }
            }

            if (titleTobeDeleted.Count > 0)
            {
                foreach (var title in titleTobeDeleted)
                {
                    var timeEvent = impromptuEvents[title];
                    GameManager.Instance.RemoveDeadLine(title);
                    //call back action !IMPORTANT! remove from the dictionary before calling back
                    FinishCounting(title.Split('_')[0], timeEvent);
                }

                titleTobeDeleted.Clear();
            }
        }
    }

    private void UpdateAct()
    {
        try
        {
            updateAct?.Invoke(FunctionScript.GetCurrentTime());
        }
        catch (Exception e)
        {
            Debug.Log(e);
            // The rethrow also ends this coroutine, and a throwing handler stops the later actions
            // in the multicast for that tick.
            throw;
        }
    }

    /// <summary>
    /// 强制刷新一次. 只刷新特定Act.
    /// </summary>
    public void ForceAct(string markStr)
    {
        if (actList.ContainsKey(markStr))
        {
            actList[markStr].Invoke(FunctionScript.GetCurrentTime());
        }
    }

    private void PrintActlist()
    {
        if (actList.Count <= 0)
        {
            return;
        }

        string str = $"有帧刷新事件{actList.Count}个，分别是: ";

        actList.ForEach((x) => { str += x.Key + "\t"; });

        Debug.Log(str);
    }

    private void FinishCounting(string title, FixTimeEvent timeEvent)
    {
        MonoBehaviour.print($"计时器到了{title}的时间点");

        if (DBase.allTimerFuncs.ContainsKey(title))
        {
            DBase.allTimerFuncs[title].Excute(timeEvent);
        }
        else
        {
            Debug.Log($"<color=red>需要检查：计时器方法库中没有发现{title}的计时方法</color>");
        }
    }
}
