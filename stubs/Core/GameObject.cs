// Stand-in for UnityEngine.GameObject (Unity engine): components, activation, hierarchy membership and lookups.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Unity's GameObject also has CompareTag, Find, FindWithTag and SendMessage, which this stub
    /// does not declare.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal readonly List<GameObject> m_Children = new List<GameObject>();
        internal GameObject m_Parent;
        internal SceneData m_Scene;   // set on scene roots only
        internal bool m_Prefab;       // set on prefab roots only
        internal bool m_ActiveSelf = true;
        internal string m_Tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, Type.EmptyTypes)
        {
        }

        public GameObject(string name, params Type[] components)
        {
            Init(name, typeof(Transform));
            SceneData scene = SceneManager.Target;
            scene.roots.Add(this);
            m_Scene = scene;
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        // Detached object for the cloner: in no scene until placed.
        internal GameObject(string name, Type transformType, bool detached)
        {
            Init(name, transformType);
        }

        void Init(string name, Type transformType)
        {
            m_Name = name;
            Transform t = (Transform)Activator.CreateInstance(transformType, true);
            t.m_GameObject = this;
            t.m_Awoken = true;
            m_Components.Add(t);
        }

        public Transform transform
        {
            get { return (Transform)m_Components[0]; }
        }

        /// <summary>
        /// Any int is stored here, while Unity rejects a layer outside 0 to 31 with an error.
        /// </summary>
        public int layer { get; set; }

        public string tag
        {
            get { return m_Tag; }
            // Any string is accepted here and null becomes "Untagged", while Unity throws for a
            // tag that is not defined in the Tag Manager.
            set { m_Tag = value ?? "Untagged"; }
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get { return ActiveInTree && !IsPrefab; }
        }

        // Active ignoring prefab-ness (component queries on prefabs still see their active parts).
        internal bool ActiveInTree
        {
            get
            {
                for (GameObject g = this; (object)g != null; g = g.m_Parent)
                {
                    if (!g.m_ActiveSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        internal GameObject Root
        {
            get
            {
                GameObject g = this;
                while ((object)g.m_Parent != null)
                {
                    g = g.m_Parent;
                }
                return g;
            }
        }

        internal bool IsPrefab
        {
            get { return Root.m_Prefab; }
        }

        public Scene scene
        {
            get
            {
                GameObject root = Root;
                return root.m_Prefab ? default(Scene) : new Scene(root.m_Scene);
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            Lifecycle.ActivityChanged(this, was);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + componentType);
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(transform is RectTransform))
                {
                    ReplaceTransform();
                }
                return componentType.IsInstanceOfType(transform) ? transform : null;
            }
            for (Type t = componentType; t != null && t != typeof(Component); t = t.BaseType)
            {
                if (t.IsDefined(typeof(DisallowMultipleComponent), false) && GetComponent(t) != null)
                {
                    Debug.LogError("Can't add component '" + componentType.Name + "' to " + m_Name + " because such a component is already added to the game object!");
                    return null;
                }
            }
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                {
                    if (required != null && (object)GetComponent(required) == null)
                    {
                        AddComponent(required);
                    }
                }
            }
            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(componentType, true);
            }
            catch (TargetInvocationException e)
            {
                Engine.ReportException(e.InnerException ?? e);
                return null;
            }
            c.m_GameObject = this;
            m_Components.Add(c);
            if (activeInHierarchy && !Engine.Building)
            {
                Lifecycle.Awaken(c);
            }
            return c;
        }

        void ReplaceTransform()
        {
            Transform old = transform;
            RectTransform rt = new RectTransform();
            rt.m_GameObject = this;
            rt.m_Awoken = true;
            rt.m_LocalPosition = old.m_LocalPosition;
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            m_Components[0] = rt;
            old.m_Destroyed = true;
        }

        // ---- component queries (T may be an interface) ----

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            return Cast<T>(Collect(typeof(T), false, false, false));
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            List<Component> found = Collect(typeof(T), true, includeInactive, true);
            return found.Count > 0 ? (T)(object)found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return Cast<T>(Collect(typeof(T), true, includeInactive, false));
        }

        public T GetComponentInParent<T>()
        {
            return GetComponentInParent<T>(false);
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            List<Component> found = CollectParents(typeof(T), includeInactive);
            return found.Count > 0 ? (T)(object)found[0] : default(T);
        }

        static T[] Cast<T>(List<Component> list)
        {
            T[] result = new T[list.Count];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = (T)(object)list[i];
            }
            return result;
        }

        List<Component> Collect(Type type, bool children, bool includeInactive, bool first)
        {
            List<Component> found = new List<Component>();
            if (!children)
            {
                foreach (Component c in m_Components)
                {
                    if (type.IsInstanceOfType(c))
                    {
                        found.Add(c);
                    }
                }
            }
            else if (includeInactive || ActiveInTree)
            {
                CollectTree(this, type, includeInactive, first, found);
            }
            return found;
        }

        static bool CollectTree(GameObject g, Type type, bool includeInactive, bool first, List<Component> found)
        {
            foreach (Component c in g.m_Components)
            {
                if (type.IsInstanceOfType(c))
                {
                    found.Add(c);
                    if (first)
                    {
                        return true;
                    }
                }
            }
            foreach (GameObject child in g.m_Children)
            {
                if ((includeInactive || child.m_ActiveSelf) && CollectTree(child, type, includeInactive, first, found))
                {
                    return true;
                }
            }
            return false;
        }

        List<Component> CollectParents(Type type, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            for (GameObject g = this; (object)g != null; g = g.m_Parent)
            {
                if (!includeInactive && !g.ActiveInTree)
                {
                    continue;
                }
                foreach (Component c in g.m_Components)
                {
                    if (type.IsInstanceOfType(c))
                    {
                        found.Add(c);
                        return found;
                    }
                }
            }
            return found;
        }
    }
}
