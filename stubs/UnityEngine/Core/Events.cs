// Stand-in for Unity's UnityEngine.Events: UnityEvent with runtime listeners and the persistent ones a scene or prefab wires.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        protected List<Delegate> persistent = new List<Delegate>();
        protected List<Delegate> runtime = new List<Delegate>();

        // A clone keeps the persistent listeners, pointed at its own copies of their targets, and drops the runtime ones.
        internal UnityEventBase Copy(Func<object, object> remap)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.persistent = persistent.Select(d => d.Target == null ? d : Delegate.CreateDelegate(d.GetType(), remap(d.Target), d.Method)).ToList();
            copy.runtime = new List<Delegate>();
            return copy;
        }

        protected IEnumerable<Delegate> Listeners() => persistent.Concat(runtime).ToList();
        public void RemoveAllListeners() => runtime.Clear();
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => runtime.Add(call);
        public void RemoveListener(UnityAction call) => runtime.Remove(call);
        // What the inspector wires in a scene or prefab; hosts and tests use it where Unity would load it.
        public void AddPersistentListener(UnityAction call) => persistent.Add(call);
        public void Invoke() { foreach (UnityAction a in Listeners()) a(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => runtime.Add(call);
        public void RemoveListener(UnityAction<T0> call) => runtime.Remove(call);
        public void AddPersistentListener(UnityAction<T0> call) => persistent.Add(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Listeners()) a(arg0); }
    }
}
