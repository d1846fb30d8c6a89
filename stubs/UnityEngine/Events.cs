// Stand-in for the Unity engine: UnityEvent with persistent calls (from prefabs) and runtime listeners.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Invoke runs the persistent calls first, then the runtime listeners.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] internal List<PersistentCall> calls = new List<PersistentCall>();
        internal readonly List<Delegate> listeners = new List<Delegate>();

        internal void InvokeCalls(params object[] args)
        {
            foreach (PersistentCall c in calls.ToArray())
            {
                c.Invoke(args);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            InvokeCalls();
            foreach (UnityAction a in listeners.ToArray())
            {
                a();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            InvokeCalls(arg0);
            foreach (UnityAction<T0> a in listeners.ToArray())
            {
                a(arg0);
            }
        }
    }

    /// <summary>
    /// Calls the public method on the first component of target that has one by that name, with the
    /// fixed argument if there is one, else with the event's arguments (or none).
    /// </summary>
    [Serializable]
    internal sealed class PersistentCall
    {
        public GameObject target;
        public string method;
        public object argument;
        public bool hasArgument;

        internal void Invoke(object[] args)
        {
            if (target == null)
            {
                return;
            }
            object[] given = hasArgument ? new[] { argument } : args;
            foreach (Component c in target.components.ToArray())
            {
                MethodInfo[] found = c.GetType().GetMethods().Where(m => m.Name == method).ToArray();
                if (found.Length == 0)
                {
                    continue;
                }
                MethodInfo call = found.FirstOrDefault(m => m.GetParameters().Length == given.Length) ?? found.First(m => m.GetParameters().Length == 0);
                ParameterInfo[] ps = call.GetParameters();
                object[] values = ps.Select((p, i) => given[i] == null || p.ParameterType.IsInstanceOfType(given[i])
                    ? given[i] : Convert.ChangeType(given[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
                call.Invoke(c, BindingFlags.DoNotWrapExceptions, null, values, null);
                return;
            }
        }
    }
}
