// Stand-in for Unity (UnityEngine.Events): UnityAction and UnityEvent; listeners added at run time belong to the one event instance, so a copy made by Instantiate starts without them.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Keyed by the instance itself, so a field-by-field copy of the event gets no listeners.
        static readonly ConditionalWeakTable<UnityEventBase, List<Delegate>> Listeners = new ConditionalWeakTable<UnityEventBase, List<Delegate>>();

        List<Delegate> Calls => Listeners.GetValue(this, _ => new List<Delegate>());

        protected void AddCall(Delegate call) { if (call != null) Calls.Add(call); }
        protected void RemoveCall(Delegate call) => Calls.RemoveAll(d => d.Equals(call));
        protected Delegate[] Snapshot() => Calls.ToArray();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void RemoveListener(UnityAction call) => RemoveCall(call);
        public void Invoke()
        {
            foreach (var d in Snapshot()) ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);
        public void Invoke(T0 arg0)
        {
            foreach (var d in Snapshot()) ((UnityAction<T0>)d)(arg0);
        }
    }
}
