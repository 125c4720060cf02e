// Stand-in for Unity's UnityEngine.Events (UnityAction, UnityEvent): the calls set in the inspector (which the start's
// scene data sets) and the listeners added by code.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Listeners added by code, and the calls set up in the inspector (persistent: RemoveAllListeners leaves them).
        private readonly List<Delegate> listeners = new List<Delegate>();
        private readonly List<Delegate> persistentCalls = new List<Delegate>();

        public int GetPersistentEventCount()
        {
            return persistentCalls.Count;
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        protected void Add(Delegate call, bool persistent = false)
        {
            if (call != null) {
                (persistent ? persistentCalls : listeners).Add(call);
            }
        }

        // A snapshot, so listeners added or removed while invoking take effect from the next Invoke. As in Unity, the
        // inspector's calls run first.
        protected Delegate[] Calls()
        {
            Delegate[] calls = new Delegate[persistentCalls.Count + listeners.Count];
            persistentCalls.CopyTo(calls);
            listeners.CopyTo(calls, persistentCalls.Count);
            return calls;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }

        /// <summary>A call set in the inspector (scene data), as the editor's UnityEventTools.AddPersistentListener.</summary>
        public void AddPersistentListener(UnityAction call) { Add(call, true); }

        public void Invoke()
        {
            foreach (Delegate d in Calls()) {
                ((UnityAction)d)();
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Calls()) {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1, T2> : UnityEventBase
    {
    }
}
