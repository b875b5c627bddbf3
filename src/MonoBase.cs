/*
 * Base behaviour for event-driven components. Init creates the list of event codes, RegisterEvent
 * records codes and subscribes through EventManager, and OnDestroy unsubscribes whatever was
 * recorded. Execute is an empty virtual hook for subclasses to override.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;

public class MonoBase : SerializedMonoBehaviour
{
    public List<string> eventLists = null;

    public virtual void Execute(string eventcode, object args)
    {
    }

    public virtual void Init()
    {
        eventLists = new List<string>();
    }

    /// <summary>
    /// 监听事件
    /// </summary>
    /// <param name="eventCode"></param>
    protected void RegisterEvent(params string[] eventCode)
    {
        // Requires Init to have run first, since eventLists is null until then.
        eventLists.AddRange(eventCode);
        EventManager.RegisterEvent(eventCode, this);
    }

    /// <summary>
    /// 解除监听
    /// </summary>
    private void UnRegister()
    {
        // Removes all recorded codes in one call, then clears the list so a second call removes
        // nothing.
        EventManager.RemoveEvent(eventLists.ToArray(), this);
        eventLists.Clear();
    }

    public virtual void OnDestroy()
    {
        // Skips unsubscribing when Init never ran or nothing was registered.
        if (eventLists == null || eventLists.Count <= 0)
        {
            return;
        }

        UnRegister();
    }

    /// <summary>
    /// 发送事件
    /// </summary>
    /// <param name="code"></param>
    /// <param name="args"></param>
    public virtual void SendEvent(string code, object args = null)
    {
        EventManager.OnSendEvent(code, args);
    }
}
