// Stand-in for Unity's UnityEngine.Events (UnityAction, UnityEvent) and the editor's UnityEditor.Events.UnityEventTools.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    // A listener set up in a scene or prefab: the target object and the name of its method.
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        // Runtime listeners, not serialized.
        protected Delegate m_Calls;

        internal void AddPersistentCall(Object target, string methodName)
        {
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
        }

        // Calls each persistent listener whose target still exists; the method may be private or on a base class.
        protected void InvokePersistent(Type[] argumentTypes, object[] args)
        {
            foreach (PersistentCall call in m_PersistentCalls)
            {
                if (call.target == null)
                    continue;
                for (Type type = call.target.GetType(); type != null; type = type.BaseType)
                {
                    MethodInfo method = type.GetMethod(call.methodName,
                        BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                        null, argumentTypes, null);
                    if (method != null)
                    {
                        method.Invoke(call.target, args);
                        break;
                    }
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            m_Calls = Delegate.Combine(m_Calls, call);
        }

        public void RemoveListener(UnityAction call)
        {
            m_Calls = Delegate.RemoveAll(m_Calls, call);
        }

        public void Invoke()
        {
            InvokePersistent(Type.EmptyTypes, null);
            (m_Calls as UnityAction)?.Invoke();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            m_Calls = Delegate.Combine(m_Calls, call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            m_Calls = Delegate.RemoveAll(m_Calls, call);
        }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new[] { typeof(T0) }, new object[] { arg0 });
            (m_Calls as UnityAction<T0>)?.Invoke(arg0);
        }
    }
}

namespace UnityEditor.Events
{
    using UnityEngine.Events;

    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call)
        {
            unityEvent.AddPersistentCall((UnityEngine.Object)call.Target, call.Method.Name);
        }

        public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction<T0> call)
        {
            unityEvent.AddPersistentCall((UnityEngine.Object)call.Target, call.Method.Name);
        }
    }
}
