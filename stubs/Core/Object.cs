// Stand-in for UnityEngine.Object (Unity engine): identity, destroyed-is-null, Destroy, DontDestroyOnLoad, Find and Instantiate.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;

        internal int m_InstanceID;
        internal string m_Name = "";
        internal bool m_Destroyed;

        public Object()
        {
            m_InstanceID = ++s_NextId;
        }

        public string name
        {
            get
            {
                Component c = this as Component;
                if ((object)c != null)
                {
                    return (object)c.m_GameObject == null ? null : c.m_GameObject.m_Name;
                }
                return m_Name;
            }
            set
            {
                Component c = this as Component;
                if ((object)c != null)
                {
                    if ((object)c.m_GameObject != null)
                    {
                        c.m_GameObject.m_Name = value;
                    }
                    return;
                }
                m_Name = value;
            }
        }

        public override string ToString()
        {
            return m_Destroyed ? "null" : name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            Object rhs = other as Object;
            if ((object)rhs == null && other != null)
            {
                return false;
            }
            return Compare(this, rhs);
        }

        public override int GetHashCode()
        {
            return m_InstanceID;
        }

        static bool Alive(Object o)
        {
            return (object)o != null && !o.m_Destroyed;
        }

        static bool Compare(Object x, Object y)
        {
            if ((object)x == null)
            {
                return !Alive(y);
            }
            if ((object)y == null)
            {
                return !Alive(x);
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator ==(Object x, Object y)
        {
            return Compare(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !Compare(x, y);
        }

        public static implicit operator bool(Object exists)
        {
            return Alive(exists);
        }

        // Plain assets (textures, sprites, materials) are cloned member by member; owners may override.
        internal virtual Object CloneStandIn()
        {
            Object copy = (Object)MemberwiseClone();
            copy.m_InstanceID = ++s_NextId;
            copy.m_Name = m_Name + "(Clone)";
            copy.m_Destroyed = false;
            return copy;
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            Engine.QueueDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if ((object)go == null && target is Component)
            {
                go = ((Component)target).m_GameObject;
            }
            if ((object)go == null || go.m_Destroyed || go.IsPrefab)
            {
                return;
            }
            if ((object)go.m_Parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            SceneManagement.SceneData ddol = SceneManagement.SceneManager.Ddol;
            if (go.m_Scene == ddol)
            {
                return;
            }
            if (go.m_Scene != null)
            {
                go.m_Scene.roots.Remove(go);
            }
            ddol.roots.Add(go);
            go.m_Scene = ddol;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            List<Object> found = FindLive(type, true);
            return found.Count > 0 ? found[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<Object> found = FindLive(typeof(T), false);
            T[] result = new T[found.Count];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = (T)found[i];
            }
            return result;
        }

        static List<Object> FindLive(Type type, bool first)
        {
            List<Object> found = new List<Object>();
            bool wantsObjects = type.IsAssignableFrom(typeof(GameObject));
            foreach (Component c in Engine.ActiveComponents(Message.Count))
            {
                if (wantsObjects && c is Transform)
                {
                    found.Add(c.m_GameObject);
                }
                if (type.IsInstanceOfType(c))
                {
                    found.Add(c);
                }
                if (first && found.Count > 0)
                {
                    break;
                }
            }
            return found;
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Instantiate(original, null, false);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return Cloner.Instantiate(original, parent, instantiateInWorldSpace);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Instantiate((Object)original, parent, worldPositionStays);
        }
    }
}
