// Stand-in for UnityEngine.Events.UnityEventBase (Unity engine): persistent (serialized) and runtime listeners.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    /// <summary>
    /// Unlike Unity, nothing here lets code outside this assembly count, read or switch off the
    /// stored calls. There is no GetPersistentEventCount, GetPersistentTarget,
    /// GetPersistentMethodName or SetPersistentListenerState.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] private List<Delegate> m_RuntimeCalls = new List<Delegate>();

        private List<PersistentCall> PersistentCalls
        {
            get { return m_PersistentCalls ?? (m_PersistentCalls = new List<PersistentCall>()); }
        }

        private List<Delegate> RuntimeCalls
        {
            get { return m_RuntimeCalls ?? (m_RuntimeCalls = new List<Delegate>()); }
        }

        protected abstract MethodInfo FindMethod_Impl(string name, object targetObj);

        internal abstract Type[] EventArgumentTypes { get; }

        public void RemoveAllListeners()
        {
            RuntimeCalls.Clear();
        }

        public override string ToString()
        {
            return base.ToString() + " " + GetType().FullName;
        }

        internal void AddPersistentCall(PersistentCall call)
        {
            PersistentCalls.Add(call);
        }

        protected void AddCall(Delegate call)
        {
            if (call != null)
            {
                RuntimeCalls.Add(call);
            }
        }

        protected Delegate[] RuntimeCallsSnapshot()
        {
            return RuntimeCalls.ToArray();
        }

        // Unity skips a call whose target is a destroyed Object.
        protected static bool AllowInvoke(Delegate call)
        {
            object target = call.Target;
            Object unityObject = target as Object;
            return ReferenceEquals(unityObject, null) || unityObject != null;
        }

        protected void InvokePersistentCalls(object[] eventArguments)
        {
            if (PersistentCalls.Count == 0)
            {
                return;
            }
            Type[] argumentTypes = EventArgumentTypes;
            foreach (PersistentCall call in PersistentCalls.ToArray())
            {
                // Unity also skips a stored call whose call state is Off. Stored calls here carry
                // no such state, so each one with a live target and a method name is tried.
                if (call == null || call.m_Target == null || string.IsNullOrEmpty(call.m_MethodName))
                {
                    continue;
                }
                MethodInfo method = call.m_Mode == PersistentListenerMode.EventDefined
                    ? FindMethod_Impl(call.m_MethodName, call.m_Target)
                    : call.Resolve(argumentTypes);
                if (method == null)
                {
                    Debug.LogWarning("UnityEvent: no method " + call.m_MethodName + " (" + call.m_Mode + ") on " + call.m_Target.GetType().Name);
                    continue;
                }
                try
                {
                    method.Invoke(method.IsStatic ? null : call.m_Target, call.Arguments(eventArguments));
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        // Finds a method by name on the object's runtime type or its bases, any access modifier,
        // whose parameters take the given argument types (exact match preferred).
        public static MethodInfo GetValidMethodInfo(object obj, string functionName, Type[] argumentTypes)
        {
            if (obj == null || string.IsNullOrEmpty(functionName))
            {
                return null;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            MethodInfo assignable = null;
            for (Type type = obj.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (MethodInfo method in type.GetMethods(flags))
                {
                    if (method.Name != functionName || method.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    ParameterInfo[] parameters = method.GetParameters();
                    if (parameters.Length != argumentTypes.Length)
                    {
                        continue;
                    }
                    bool exact = true;
                    bool fits = true;
                    for (int i = 0; i < parameters.Length; i++)
                    {
                        Type p = parameters[i].ParameterType;
                        if (p != argumentTypes[i])
                        {
                            exact = false;
                            if (p.IsByRef || !p.IsAssignableFrom(argumentTypes[i]))
                            {
                                fits = false;
                                break;
                            }
                        }
                    }
                    if (exact)
                    {
                        return method;
                    }
                    if (fits && assignable == null)
                    {
                        assignable = method;
                    }
                }
            }
            return assignable;
        }
    }
}
