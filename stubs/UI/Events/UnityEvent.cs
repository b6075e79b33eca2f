// Stand-in for UnityEngine.Events.UnityEvent and its generic forms (Unity engine): invokable event with listeners.
using System;
using System.Reflection;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public UnityEvent()
        {
        }

        /// <summary>
        /// Unlike Unity, neither event class here has RemoveListener, and there is no UnityEvent
        /// with two or more arguments. Runtime listeners can only be removed all at once, through
        /// RemoveAllListeners.
        /// </summary>
        public void AddListener(UnityAction call)
        {
            AddCall(call);
        }

        protected override MethodInfo FindMethod_Impl(string name, object targetObj)
        {
            return GetValidMethodInfo(targetObj, name, Type.EmptyTypes);
        }

        internal override Type[] EventArgumentTypes
        {
            get { return Type.EmptyTypes; }
        }

        public void Invoke()
        {
            InvokePersistentCalls(new object[0]);
            foreach (Delegate call in RuntimeCallsSnapshot())
            {
                if (AllowInvoke(call))
                {
                    ((UnityAction)call)();
                }
            }
        }
    }

    // Abstract in Unity before 2020.1; concrete here so builders may create one directly.
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public UnityEvent()
        {
        }

        public void AddListener(UnityAction<T0> call)
        {
            AddCall(call);
        }

        protected override MethodInfo FindMethod_Impl(string name, object targetObj)
        {
            return GetValidMethodInfo(targetObj, name, new[] { typeof(T0) });
        }

        internal override Type[] EventArgumentTypes
        {
            get { return new[] { typeof(T0) }; }
        }

        public void Invoke(T0 arg0)
        {
            InvokePersistentCalls(new object[] { arg0 });
            foreach (Delegate call in RuntimeCallsSnapshot())
            {
                if (AllowInvoke(call))
                {
                    ((UnityAction<T0>)call)(arg0);
                }
            }
        }
    }
}
