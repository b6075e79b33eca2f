// Stand-in for UnityEngine.EventSystems.EventSystem (Unity UI): current event system and drag threshold.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Unlike Unity's, it runs no input modules and sends no events; it only tracks current and the
    /// drag threshold.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

        [SerializeField] private int m_DragThreshold = 10;

        public static EventSystem current
        {
            get { return s_EventSystems.Count > 0 ? s_EventSystems[0] : null; }
        }

        public int pixelDragThreshold
        {
            get { return m_DragThreshold; }
            set { m_DragThreshold = value; }
        }

        internal static void ResetStandIn()
        {
            s_EventSystems.Clear();
        }

        private void OnEnable()
        {
            if (!s_EventSystems.Contains(this))
            {
                s_EventSystems.Add(this);
            }
        }

        private void OnDisable()
        {
            s_EventSystems.Remove(this);
        }

        internal override void CopyStandInStateFrom(Component source)
        {
            base.CopyStandInStateFrom(source);
            EventSystem other = source as EventSystem;
            if (!ReferenceEquals(other, null))
            {
                m_DragThreshold = other.m_DragThreshold;
            }
        }
    }
}
