// Stand-in for UnityEngine.EventSystems.EventSystem (Unity UI): current event system, drag threshold, selection.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

        [SerializeField] private int m_DragThreshold = 10;
        [SerializeField] private GameObject m_FirstSelected;

        private GameObject m_CurrentSelected;

        public static EventSystem current
        {
            get { return s_EventSystems.Count > 0 ? s_EventSystems[0] : null; }
            set
            {
                int index = s_EventSystems.IndexOf(value);
                if (index > 0)
                {
                    s_EventSystems.RemoveAt(index);
                    s_EventSystems.Insert(0, value);
                }
            }
        }

        public int pixelDragThreshold
        {
            get { return m_DragThreshold; }
            set { m_DragThreshold = value; }
        }

        public GameObject firstSelectedGameObject
        {
            get { return m_FirstSelected; }
            set { m_FirstSelected = value; }
        }

        public GameObject currentSelectedGameObject
        {
            get { return m_CurrentSelected; }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            m_CurrentSelected = selected;
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            m_CurrentSelected = selected;
        }

        public bool IsPointerOverGameObject()
        {
            return Pointer.IsOverGameObject(-1) || Pointer.IsOverGameObject(0);
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return Pointer.IsOverGameObject(pointerId);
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
