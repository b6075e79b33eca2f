// Stand-in for UnityEngine.Transform (Unity engine): hierarchy and local/world transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 m_LocalPosition = Vector3.zero;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;

        protected Transform()
        {
        }

        // ---- hierarchy ----

        public Transform parent
        {
            get { return (object)m_GameObject.m_Parent == null ? null : m_GameObject.m_Parent.transform; }
            set { SetParent(value, true); }
        }

        public int childCount
        {
            get { return m_GameObject.m_Children.Count; }
        }

        public Transform GetChild(int index)
        {
            List<GameObject> children = m_GameObject.m_Children;
            if (index < 0 || index >= children.Count)
            {
                throw new UnityException("Transform child out of bounds");
            }
            return children[index].transform;
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            GameObject go = m_GameObject;
            GameObject target = (object)parent == null ? null : parent.m_GameObject;
            if (ReferenceEquals(target, go.m_Parent))
            {
                return;
            }
            for (GameObject g = target; (object)g != null; g = g.m_Parent)
            {
                if (ReferenceEquals(g, go))
                {
                    Debug.LogError("Cannot set the parent of '" + go.m_Name + "' to one of its own children.");
                    return;
                }
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = go.activeInHierarchy;
            GameObject oldRoot = go.Root;
            bool prefab = oldRoot.m_Prefab;
            SceneData scene = oldRoot.m_Scene ?? SceneManager.Target;

            if ((object)go.m_Parent != null)
            {
                go.m_Parent.m_Children.Remove(go);
            }
            else if (go.m_Prefab)
            {
                Engine.s_Prefabs.Remove(go);
            }
            else if (go.m_Scene != null)
            {
                go.m_Scene.roots.Remove(go);
            }
            go.m_Parent = target;
            go.m_Scene = null;
            go.m_Prefab = false;
            if ((object)target != null)
            {
                target.m_Children.Add(go);
            }
            else if (prefab)
            {
                go.m_Prefab = true;
                Engine.s_Prefabs.Add(go);
            }
            else
            {
                scene.roots.Add(go);
                go.m_Scene = scene;
            }

            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                m_LocalScale = (object)target == null ? worldScale : Divide(worldScale, parent.lossyScale);
            }
            Lifecycle.ActivityChanged(go, wasActive);
        }

        List<GameObject> Siblings()
        {
            GameObject go = m_GameObject;
            if ((object)go.m_Parent != null)
            {
                return go.m_Parent.m_Children;
            }
            return go.m_Prefab || go.m_Scene == null ? null : go.m_Scene.roots;
        }

        public int GetSiblingIndex()
        {
            List<GameObject> siblings = Siblings();
            return siblings == null ? 0 : siblings.IndexOf(m_GameObject);
        }

        public void SetSiblingIndex(int index)
        {
            List<GameObject> siblings = Siblings();
            if (siblings == null)
            {
                return;
            }
            siblings.Remove(m_GameObject);
            siblings.Insert(Math.Max(0, Math.Min(index, siblings.Count)), m_GameObject);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public IEnumerator GetEnumerator()
        {
            return new ChildEnumerator(this);
        }

        // Reads children by index like Unity's, so re-parenting while iterating behaves the same.
        sealed class ChildEnumerator : IEnumerator
        {
            readonly Transform owner;
            int index = -1;

            public ChildEnumerator(Transform owner)
            {
                this.owner = owner;
            }

            public object Current
            {
                get { return owner.GetChild(index); }
            }

            public bool MoveNext()
            {
                return ++index < owner.childCount;
            }

            public void Reset()
            {
                index = -1;
            }
        }

        // ---- local values ----

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_LocalRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        // ---- world values, computed from the parent chain each time ----

        public Vector3 position
        {
            get { return (object)parent == null ? m_LocalPosition : parent.TransformPoint(m_LocalPosition); }
            set { localPosition = (object)parent == null ? value : parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return (object)parent == null ? m_LocalRotation : parent.rotation * m_LocalRotation; }
            set { localRotation = (object)parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        /// <summary>
        /// Multiplies parent and local scale per axis and ignores rotation, whereas Unity derives
        /// lossyScale from the world matrix, so under a rotated parent with non-uniform scale the
        /// two can differ.
        /// </summary>
        public Vector3 lossyScale
        {
            get { return (object)parent == null ? m_LocalScale : Vector3.Scale(parent.lossyScale, m_LocalScale); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 p = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, position);
            return (object)parent == null ? p : parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = (object)parent == null ? position : parent.InverseTransformPoint(position);
            return Vector3.Scale(Inverse(m_LocalScale), Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition));
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        static Vector3 Inverse(Vector3 s)
        {
            return new Vector3(s.x == 0f ? 0f : 1f / s.x, s.y == 0f ? 0f : 1f / s.y, s.z == 0f ? 0f : 1f / s.z);
        }

        static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return Vector3.Scale(a, Inverse(b));
        }

        internal override void CopyStandInStateFrom(Component source)
        {
            Transform t = (Transform)source;
            m_LocalPosition = t.m_LocalPosition;
            m_LocalRotation = t.m_LocalRotation;
            m_LocalScale = t.m_LocalScale;
        }
    }
}
