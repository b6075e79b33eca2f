// Stand-in for UnityEngine.Events.PersistentCall (Unity engine): one inspector-wired listener stored as serialized data.
using System;
using System.Reflection;

namespace UnityEngine.Events
{
    /// <summary>
    /// Unity also has Object, Float and Bool modes and numbers the modes differently. Int is 3 and
    /// String is 5 there, but 2 and 3 here.
    /// </summary>
    public enum PersistentListenerMode
    {
        EventDefined,
        Void,
        Int,
        String
    }

    [Serializable]
    internal class PersistentCall
    {
        [SerializeField] internal Object m_Target;
        [SerializeField] internal string m_MethodName;
        [SerializeField] internal PersistentListenerMode m_Mode = PersistentListenerMode.EventDefined;
        [SerializeField] internal int m_IntArgument;
        [SerializeField] internal string m_StringArgument;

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
                case PersistentListenerMode.Int: return new[] { typeof(int) };
                default: return new[] { typeof(string) };
            }
        }

        internal object[] Arguments(object[] eventArguments)
        {
            switch (m_Mode)
            {
                case PersistentListenerMode.EventDefined: return eventArguments;
                case PersistentListenerMode.Void: return new object[0];
                case PersistentListenerMode.Int: return new object[] { m_IntArgument };
                default: return new object[] { m_StringArgument };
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
