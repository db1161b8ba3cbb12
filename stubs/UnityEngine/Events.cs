// Stand-in for Unity's engine: UnityEngine.Events (UnityAction, UnityEvent), with runtime and persistent listeners.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract partial class UnityEventBase
    {
        // Persistent listeners are the ones a scene wires: a target, a method name and an optional static argument
        // (the inspector's bool/int/float/string/Object field), copied by Instantiate.
        internal List<(Object target, string method, object arg)> persistent = new List<(Object, string, object)>();
        [NonSerialized] internal List<Delegate> runtime = new List<Delegate>();

        internal void AddPersistent(Object target, string method, object arg = null) => persistent.Add((target, method, arg));

        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (var (target, method, arg) in persistent)
                copy.persistent.Add((target != null && map.TryGetValue(target, out Object m) ? m : target, method,
                    arg is Object o && map.TryGetValue(o, out Object mo) ? mo : arg));
            return copy;
        }

        /// <summary>
        /// Listeners run through MethodInfo.Invoke and DynamicInvoke, which wrap any exception a
        /// listener throws in TargetInvocationException; Unity calls its listeners as delegates, so
        /// the listener's own exception comes out unwrapped there.
        /// </summary>
        protected void InvokeAll(params object[] args)
        {
            foreach (var (target, method, arg) in persistent.ToArray())
            {
                if (target == null) continue;
                object[] given = arg != null ? new[] { arg } : args;
                MethodInfo mi = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(x => x.Name == method && x.GetParameters().Length <= given.Length).OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
                if (mi == null) { Debug.LogError("Persistent listener " + method + " not found on " + target.name); continue; }
                mi.Invoke(target, given.Take(mi.GetParameters().Length).ToArray());
            }
            foreach (Delegate d in runtime.ToArray()) d.DynamicInvoke(args);
        }
    }

    [Serializable]
    public partial class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => runtime.Add(call);
        public void Invoke() => InvokeAll();
    }

    [Serializable]
    public partial class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => runtime.Add(call);
        public void Invoke(T0 arg0) => InvokeAll(arg0);
    }
}
