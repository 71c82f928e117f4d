// Stand-in for UnityEngine.Events: UnityEvent with persistent (scene-wired) calls. A persistent
// call names a target object and method, and follows the target when the object is cloned by
// Instantiate.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        class PersistentCall
        {
            public Object target;
            public string method;
            public object[] args;
        }

        readonly List<PersistentCall> persistent = new List<PersistentCall>();

        /// <summary>Wires a call as a scene would: the target's method, with fixed arguments.</summary>
        public void AddPersistentListener(Object target, string method, params object[] args) =>
            persistent.Add(new PersistentCall { target = target, method = method, args = args });

        protected void InvokePersistent()
        {
            foreach (PersistentCall call in persistent.ToList())
            {
                if (call.target == null) continue;
                var types = call.args.Select(a => a.GetType()).ToArray();
                var m = call.target.GetType().GetMethod(call.method, types);
                if (m == null) throw new MissingMethodException(call.target.GetType().Name, call.method);
                Engine.Guard(() => m.Invoke(call.target, call.args));
            }
        }

        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (PersistentCall call in persistent)
                copy.persistent.Add(new PersistentCall
                {
                    target = map.TryGetValue(call.target, out Object mapped) ? mapped : call.target,
                    method = call.method,
                    args = call.args.Select(a => a is Object o && map.TryGetValue(o, out Object m) ? m : a).ToArray()
                });
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void Invoke() => InvokePersistent();
    }

    /// <summary>The persistent calls take their fixed arguments, not the event's value.</summary>
    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0) => InvokePersistent();
    }
}
