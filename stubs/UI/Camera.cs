// Stand-in for UnityEngine.Camera (Unity engine): an orthographic projection from the camera's transform;
// orthographicSize is half the screen height in world units (size = Screen.height / 2 maps one unit to one pixel).
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        internal const float RayStartZ = -1000f;

        private float m_OrthographicSize = 5f;

        // The first enabled camera on an active object tagged "MainCamera"; of several (Unity leaves
        // their order open), one of the active scene, as a scene loaded on top and made active sees it.
        public static Camera main
        {
            get
            {
                List<Camera> tagged = EnabledCameras().FindAll(camera => camera.gameObject.tag == "MainCamera");
                Camera active = tagged.Find(camera => camera.gameObject.scene == SceneManagement.SceneManager.GetActiveScene());
                return active != null ? active : tagged.Count > 0 ? tagged[0] : null;
            }
        }

        private static List<Camera> EnabledCameras()
        {
            List<Camera> cameras = new List<Camera>();
            foreach (GameObject go in UIHierarchyWalk.ActiveObjects())
            {
                foreach (Camera camera in go.GetComponents<Camera>())
                {
                    if (camera.enabled)
                    {
                        cameras.Add(camera);
                    }
                }
            }
            return cameras;
        }

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        private float PixelsPerUnit
        {
            get { return Screen.height / (2f * m_OrthographicSize); }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(local.x * PixelsPerUnit + Screen.width / 2f, local.y * PixelsPerUnit + Screen.height / 2f, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 local = new Vector3((position.x - Screen.width / 2f) / PixelsPerUnit, (position.y - Screen.height / 2f) / PixelsPerUnit, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return ScreenToWorldPoint(ViewportToScreenPoint(position));
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), transform.rotation * Vector3.forward);
        }

        internal override void CopyStandInStateFrom(Component source)
        {
            base.CopyStandInStateFrom(source);
            Camera other = source as Camera;
            if (ReferenceEquals(other, null))
            {
                return;
            }
            m_OrthographicSize = other.m_OrthographicSize;
        }
    }
}
