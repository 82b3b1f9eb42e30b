// Stand-in for Unity's events (UnityEngine.Events): UnityEvent / UnityEvent<T0> hold runtime listeners and call them in the order they were added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Keeps the listeners of an event. Invoke works on a snapshot of the list, so listeners may add or remove
    /// listeners (or clear the event) while it runs; those changes apply from the next Invoke on.
    /// A listener whose target is a destroyed Unity object is skipped, as Unity does.
    /// </summary>
    public abstract class UnityEventBase
    {
        [NonSerialized] private readonly List<Delegate> _listeners = new List<Delegate>();

        public virtual void RemoveAllListeners()
        {
            _listeners.Clear();
        }

        protected void AddCall(Delegate call)
        {
            if (call == null) return;
            _listeners.Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            if (call == null) return;
            _listeners.RemoveAll(d => d.Equals(call));
        }

        protected Delegate[] Snapshot()
        {
            return _listeners.ToArray();
        }

        protected static bool CanInvoke(Delegate call)
        {
            if (call.Target is UnityEngine.Object unityObject && !unityObject) return false;
            return true;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public virtual void AddListener(UnityAction call) { AddCall(call); }

        public virtual void RemoveListener(UnityAction call) { RemoveCall(call); }

        public virtual void Invoke()
        {
            foreach (var d in Snapshot())
            {
                if (CanInvoke(d)) ((UnityAction)d)();
            }
        }
    }

    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public virtual void AddListener(UnityAction<T0> call) { AddCall(call); }

        public virtual void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }

        public virtual void Invoke(T0 arg0)
        {
            foreach (var d in Snapshot())
            {
                if (CanInvoke(d)) ((UnityAction<T0>)d)(arg0);
            }
        }
    }
}
