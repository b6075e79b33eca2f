// Stand-in for UnityEngine.Canvas (Unity engine): render mode and camera of a UI tree.
namespace UnityEngine
{
    /// <summary>
    /// Lacks the WorldSpace member of Unity's RenderMode.
    /// </summary>
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        private RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
        private Camera m_WorldCamera;
        private float m_PlaneDistance = 100f;

        public RenderMode renderMode
        {
            get { return m_RenderMode; }
            set { m_RenderMode = value; }
        }

        public Camera worldCamera
        {
            get { return m_WorldCamera; }
            set { m_WorldCamera = value; }
        }

        public float planeDistance
        {
            get { return m_PlaneDistance; }
            set { m_PlaneDistance = value; }
        }

        public bool isRootCanvas
        {
            get { return ParentCanvas() == null; }
        }

        // A root ScreenSpaceCamera canvas sits planeDistance in front of its camera and fills the
        // camera's (orthographic) view, as Unity keeps it every frame.
        private void LateUpdate()
        {
            // Overlay canvases and camera canvases without a camera are left as they are here,
            // while Unity fits those to the screen too.
            if (m_RenderMode != RenderMode.ScreenSpaceCamera || m_WorldCamera == null || !isRootCanvas)
            {
                return;
            }
            Transform view = m_WorldCamera.transform;
            RectTransform rect = (RectTransform)transform;
            float scale = 2f * m_WorldCamera.orthographicSize / Screen.height;
            rect.sizeDelta = new Vector2(Screen.width, Screen.height);
            rect.rotation = view.rotation;
            rect.position = view.position + view.forward * m_PlaneDistance;
            rect.localScale = new Vector3(scale, scale, scale);
        }

        private Canvas ParentCanvas()
        {
            for (Transform t = transform.parent; t != null; t = t.parent)
            {
                foreach (Canvas c in t.GetComponents<Canvas>())
                {
                    if (c.isActiveAndEnabled)
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        internal override void CopyStandInStateFrom(Component source)
        {
            base.CopyStandInStateFrom(source);
            Canvas other = source as Canvas;
            if (ReferenceEquals(other, null))
            {
                return;
            }
            m_RenderMode = other.m_RenderMode;
            if (m_WorldCamera == null)
            {
                m_WorldCamera = other.m_WorldCamera;
            }
            m_PlaneDistance = other.m_PlaneDistance;
        }
    }
}
