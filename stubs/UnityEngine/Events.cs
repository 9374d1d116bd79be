// Stand-in for the Unity engine: UnityAction and UnityEvent (listeners called in order).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        internal List<Delegate> calls = new List<Delegate>();

        public void RemoveAllListeners() { calls.Clear(); }


        protected void Add(Delegate call) { calls.Add(call); }

        protected void Remove(Delegate call)
        {
            int i = calls.IndexOf(call);
            if (i >= 0) calls.RemoveAt(i);
        }

        // A listener on an object inside the cloned hierarchy is re-bound to its clone.
        internal UnityEventBase CloneWith(Dictionary<Object, Object> map)
        {
            // Unity's Instantiate keeps only listeners set in the Inspector and drops those added
            // with AddListener; here every listener is copied, re-bound to the clone when its
            // target was cloned.
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (Delegate call in calls)
            {
                Object target = call.Target as Object;
                Object mapped;
                if (target != null && map.TryGetValue(target, out mapped))
                    copy.calls.Add(Delegate.CreateDelegate(call.GetType(), mapped, call.Method));
                else
                    copy.calls.Add(call);
            }
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }

        public void Invoke()
        {
            foreach (Delegate call in calls.ToArray()) ((UnityAction)call)();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in calls.ToArray()) ((UnityAction<T0>)call)(arg0);
        }
    }

    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { Remove(call); }

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (Delegate call in calls.ToArray()) ((UnityAction<T0, T1>)call)(arg0, arg1);
        }
    }
}
