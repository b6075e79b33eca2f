// Stand-in for UnityEngine.AsyncOperation (Unity engine): a scene load or unload, done at a later frame.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>
    /// This stub has no progress, priority or allowSceneActivation members, which Unity's
    /// AsyncOperation provides.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_Done;
        Action<AsyncOperation> m_Completed;

        public bool isDone
        {
            get { return m_Done; }
        }

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (m_Done)
                {
                    value(this);
                }
                else
                {
                    m_Completed += value;
                }
            }
            remove
            {
                m_Completed -= value;
            }
        }

        internal void Complete()
        {
            m_Done = true;
            Action<AsyncOperation> handlers = m_Completed;
            m_Completed = null;
            if (handlers == null)
            {
                return;
            }
            foreach (Action<AsyncOperation> handler in handlers.GetInvocationList())
            {
                try
                {
                    handler(this);
                }
                catch (Exception e)
                {
                    Engine.ReportException(e);
                }
            }
        }
    }
}
