// Stands in for the Unity engine: UnityEvent and UnityAction, with persistent (scene-wired) and runtime listeners.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    // A listener wired as a scene would: a public method of a target, by name. Instantiate copies it,
    // pointing at the copied target.
    [Serializable]
    internal sealed class PersistentCall
    {
        [SerializeField] internal Object m_Target;
        [SerializeField] internal string m_MethodName;
        [SerializeField] internal bool m_HasIntArgument;     // the int the scene stores for a method that takes one
        [SerializeField] internal int m_IntArgument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        // Listeners added from code; Instantiate does not copy them.
        readonly List<Delegate> m_Calls = new List<Delegate>();

        public void RemoveAllListeners() { m_Calls.Clear(); }

        internal void AddPersistent(Object target, string methodName)
        {
            m_PersistentCalls.Add(new PersistentCall { m_Target = target, m_MethodName = methodName });
        }

        internal void AddPersistent(Object target, string methodName, int argument)
        {
            m_PersistentCalls.Add(new PersistentCall { m_Target = target, m_MethodName = methodName, m_HasIntArgument = true, m_IntArgument = argument });
        }

        internal void Add(Delegate call)
        {
            if (call != null)
                m_Calls.Add(call);
        }

        internal void Remove(Delegate call) { m_Calls.RemoveAll(c => c.Equals(call)); }

        // Calls the persistent listeners; returns the runtime ones, to be called next, as they stand now.
        internal Delegate[] InvokePersistent(Type argType, object arg)
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                if (call.m_Target == null)
                    continue;
                Type type = call.m_Target.GetType();
                MethodInfo method = argType == null ? null : type.GetMethod(call.m_MethodName, new[] { argType });
                if (call.m_HasIntArgument && (method = type.GetMethod(call.m_MethodName, new[] { typeof(int) })) != null)
                    Call(() => method.Invoke(call.m_Target, BindingFlags.DoNotWrapExceptions, null, new object[] { call.m_IntArgument }, null));
                else if (method != null)
                    Call(() => method.Invoke(call.m_Target, BindingFlags.DoNotWrapExceptions, null, new[] { arg }, null));
                else if ((method = type.GetMethod(call.m_MethodName, Type.EmptyTypes)) != null)
                    Call(() => method.Invoke(call.m_Target, BindingFlags.DoNotWrapExceptions, null, null, null));
                else
                    Debug.LogError("Missing method " + call.m_MethodName + " on " + call.m_Target);
            }
            return m_Calls.ToArray();
        }

        // Calls one listener: as in Unity, an exception it throws is logged and the others still run.
        internal static void Call(Action call)
        {
            try
            {
                call();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }

        public void RemoveListener(UnityAction call) { Remove(call); }

        public void Invoke()
        {
            foreach (Delegate call in InvokePersistent(null, null))
                Call(() => ((UnityAction)call)());
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }

        public void RemoveListener(UnityAction<T0> call) { Remove(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in InvokePersistent(typeof(T0), arg0))
                Call(() => ((UnityAction<T0>)call)(arg0));
        }
    }
}

namespace UnityEngine.StandIn
{
    public static class EventWiring
    {
        // Wires unityEvent to target's public method as a scene does (no argument, or the event's one).
        public static void AddPersistentListener(Events.UnityEventBase unityEvent, Object target, string methodName)
        {
            unityEvent.AddPersistent(target, methodName);
        }

        // Wires unityEvent to target's public method that takes an int, with the int the scene stores.
        public static void AddPersistentListener(Events.UnityEventBase unityEvent, Object target, string methodName, int argument)
        {
            unityEvent.AddPersistent(target, methodName, argument);
        }
    }
}
