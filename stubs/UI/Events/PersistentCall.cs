// Stand-in for UnityEngine.Events.PersistentCall (Unity engine): one inspector-wired listener stored as serialized data.
using System;
using System.Reflection;

namespace UnityEngine.Events
{
    public enum PersistentListenerMode
    {
        EventDefined,
        Void,
        Object,
        Int,
        Float,
        String,
        Bool
    }

    [Serializable]
    internal class PersistentCall
    {
        [SerializeField] internal Object m_Target;
        [SerializeField] internal string m_MethodName;
        [SerializeField] internal PersistentListenerMode m_Mode = PersistentListenerMode.EventDefined;
        [SerializeField] internal Object m_ObjectArgument;
        [SerializeField] internal string m_ObjectArgumentAssemblyTypeName;
        [SerializeField] internal int m_IntArgument;
        [SerializeField] internal float m_FloatArgument;
        [SerializeField] internal string m_StringArgument;
        [SerializeField] internal bool m_BoolArgument;

        [NonSerialized] private MethodInfo cachedMethod;
        [NonSerialized] private Type cachedForType;

        public PersistentCall()
        {
        }

        internal Type[] ParameterTypes(Type[] eventArgumentTypes)
        {
            switch (m_Mode)
            {
                case PersistentListenerMode.EventDefined: return eventArgumentTypes;
                case PersistentListenerMode.Void: return Type.EmptyTypes;
                case PersistentListenerMode.Object:
                    Type t = string.IsNullOrEmpty(m_ObjectArgumentAssemblyTypeName) ? null : Type.GetType(m_ObjectArgumentAssemblyTypeName, false);
                    return new[] { t ?? typeof(Object) };
                case PersistentListenerMode.Int: return new[] { typeof(int) };
                case PersistentListenerMode.Float: return new[] { typeof(float) };
                case PersistentListenerMode.String: return new[] { typeof(string) };
                default: return new[] { typeof(bool) };
            }
        }

        internal object[] Arguments(object[] eventArguments)
        {
            switch (m_Mode)
            {
                case PersistentListenerMode.EventDefined: return eventArguments;
                case PersistentListenerMode.Void: return new object[0];
                case PersistentListenerMode.Object: return new object[] { m_ObjectArgument };
                case PersistentListenerMode.Int: return new object[] { m_IntArgument };
                case PersistentListenerMode.Float: return new object[] { m_FloatArgument };
                case PersistentListenerMode.String: return new object[] { m_StringArgument };
                default: return new object[] { m_BoolArgument };
            }
        }

        internal MethodInfo Resolve(Type[] eventArgumentTypes)
        {
            Type targetType = m_Target.GetType();
            if (cachedMethod == null || cachedForType != targetType)
            {
                cachedMethod = UnityEventBase.GetValidMethodInfo(m_Target, m_MethodName, ParameterTypes(eventArgumentTypes));
                cachedForType = targetType;
            }
            return cachedMethod;
        }
    }
}
