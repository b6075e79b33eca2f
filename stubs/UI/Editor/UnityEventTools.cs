// Stand-in for UnityEditor.Events.UnityEventTools (Unity editor): wires persistent ("inspector") UnityEvent listeners.
using System;
using UnityEngine.Events;
using Object = UnityEngine.Object;

namespace UnityEditor.Events
{
    /// <summary>
    /// Unlike Unity's UnityEventTools, there are no bool, float or object argument variants and no
    /// Register, Unregister or Remove methods.
    /// </summary>
    public static class UnityEventTools
    {
        public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction<T0> call)
        {
            Add(unityEvent, call, PersistentListenerMode.EventDefined);
        }

        public static void AddVoidPersistentListener(UnityEventBase unityEvent, UnityAction call)
        {
            Add(unityEvent, call, PersistentListenerMode.Void);
        }

        public static void AddIntPersistentListener(UnityEventBase unityEvent, UnityAction<int> call, int argument)
        {
            Add(unityEvent, call, PersistentListenerMode.Int).m_IntArgument = argument;
        }

        public static void AddStringPersistentListener(UnityEventBase unityEvent, UnityAction<string> call, string argument)
        {
            Add(unityEvent, call, PersistentListenerMode.String).m_StringArgument = argument;
        }

        private static PersistentCall Add(UnityEventBase unityEvent, Delegate call, PersistentListenerMode mode)
        {
            if (unityEvent == null)
            {
                throw new ArgumentNullException("unityEvent");
            }
            if (call == null)
            {
                throw new ArgumentNullException("call");
            }
            Object target = call.Target as Object;
            if (ReferenceEquals(target, null))
            {
                throw new ArgumentException("Could not register callback " + call.Method.Name + " on " +
                    (call.Target == null ? "a static method" : call.Target.GetType().FullName) +
                    ". Persistent listeners can only target methods of a UnityEngine.Object.", "call");
            }
            PersistentCall persistent = new PersistentCall();
            persistent.m_Target = target;
            persistent.m_MethodName = call.Method.Name;
            persistent.m_Mode = mode;
            unityEvent.AddPersistentCall(persistent);
            return persistent;
        }
    }
}
