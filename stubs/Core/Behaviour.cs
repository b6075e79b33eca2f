// Stand-in for UnityEngine.Behaviour (Unity engine): a component that can be enabled and disabled.
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if ((object)m_GameObject == null || m_Destroyed)
                {
                    return;
                }
                if (value && m_Awoken && !m_EnabledState && m_GameObject.activeInHierarchy)
                {
                    m_EnabledState = true;
                    Messages.Send(this, Message.OnEnable);
                }
                else if (!value && m_EnabledState)
                {
                    m_EnabledState = false;
                    Messages.Send(this, Message.OnDisable);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && (object)m_GameObject != null && m_GameObject.activeInHierarchy; }
        }

        internal override bool StandInEnabled
        {
            get { return m_Enabled; }
        }
    }
}
