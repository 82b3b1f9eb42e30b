// Stand-in for UnityEngine (UnityEngine.Events): a plain replacement written from its callers in src/.
using System;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent : UnityEventBase
    {
        public virtual void AddListener(UnityAction call) { throw new NotImplementedException(); }
        public virtual void RemoveListener(UnityAction call) { throw new NotImplementedException(); }
        public virtual void Invoke() { throw new NotImplementedException(); }
    }

    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public virtual void AddListener(UnityAction<T0> call) { throw new NotImplementedException(); }
    }

    public abstract class UnityEventBase
    {
        public virtual void RemoveAllListeners() { throw new NotImplementedException(); }
    }
}
