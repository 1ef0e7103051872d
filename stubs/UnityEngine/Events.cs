// Stand-in for UnityEngine.Events: listeners added by code, and persistent calls that the scene sets (as the Inspector does).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal List<(Object target, string method)> persistent = new List<(Object, string)>();

        // A call that the scene holds: copied and pointed at the copy by Instantiate, as Unity does.
        public void AddPersistentListener(Object target, string methodName)
        {
            persistent.Add((target, methodName));
        }

        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (var (target, method) in persistent)
            {
                copy.persistent.Add((ObjectCloner.MapOrSelf(target, map), method));
            }
            return copy;
        }

        protected void InvokePersistent(object argument)
        {
            foreach (var (target, method) in persistent.ToArray())
            {
                if (target == null)
                {
                    continue;
                }
                foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (m.Name == method && m.GetParameters().Length <= 1)
                    {
                        // Picks the first public instance method of that name with at most one
                        // parameter and always hands it the event's own argument, while Unity
                        // binds a persistent call to one stored signature and can pass a fixed
                        // argument set in the Inspector.
                        m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { argument });
                        break;
                    }
                }
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        public void Invoke()
        {
            InvokePersistent(null);
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            foreach (UnityAction<T0> call in listeners.ToArray())
            {
                call(arg0);
            }
        }
    }
}
