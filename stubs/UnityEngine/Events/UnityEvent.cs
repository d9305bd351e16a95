// Stand-in for the Unity engine: UnityEngine.Events. Listeners added in code are kept and called by Invoke (none is added to a UnityEvent<T0>).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        internal abstract UnityEventBase CopyPersistent();
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> mListeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { mListeners.Add(call); }
        public void RemoveListener(UnityAction call) { mListeners.Remove(call); }
        public void Invoke() { foreach (UnityAction a in mListeners.ToArray()) a(); }
        internal override UnityEventBase CopyPersistent() { return (UnityEventBase)Activator.CreateInstance(GetType()); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0) { }
        internal override UnityEventBase CopyPersistent() { return (UnityEventBase)Activator.CreateInstance(GetType()); }
    }
}
