// Stand-in for UnityEngine.Component (Unity engine): base of everything attached to a GameObject.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken;        // Awake sent
        internal bool m_EnabledState;  // OnEnable sent and not yet undone by OnDisable
        internal bool m_Started;       // Start sent (gates Update/LateUpdate)

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject.transform; }
        }

        // Whether the component's own switch lets messages through (Behaviour.enabled).
        internal virtual bool StandInEnabled
        {
            get { return true; }
        }

        // Instantiate calls this on each cloned component so engine-side state that is not a
        // serialized field (sizes, sprites, texts, ...) follows the original.
        internal virtual void CopyStandInStateFrom(Component source)
        {
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return m_GameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return m_GameObject.GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return m_GameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_GameObject.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return m_GameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return m_GameObject.GetComponentInParent<T>(false);
        }
    }
}
