// Stand-in for Unity's Instantiate (Unity engine): clones a GameObject hierarchy and its serialized field values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    internal static class Cloner
    {
        const int MaxDepth = 10;   // Unity's serialization depth limit
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly s_Engine = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, Transform parent, bool worldStays)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            if ((object)source == null && original is Component)
            {
                source = ((Component)original).m_GameObject;
            }
            if ((object)source == null)
            {
                return original.CloneStandIn();
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<Component> sources = new List<Component>();
            GameObject clone = CloneTree(source, map, sources);
            clone.m_Name = source.m_Name + "(Clone)";
            foreach (Component s in sources)
            {
                Component c = (Component)map[s];
                CopyFields(s, c, map, 0);
                try
                {
                    c.CopyStandInStateFrom(s);
                }
                catch (Exception e)
                {
                    Engine.ReportException(e);
                }
            }

            Transform src = source.transform;
            Transform ct = clone.transform;
            Vector3 worldPosition = src.position;
            Quaternion worldRotation = src.rotation;
            Vector3 worldScale = src.lossyScale;
            if (!parent)
            {
                SceneData scene = SceneManager.Target;
                scene.roots.Add(clone);
                clone.m_Scene = scene;
                ct.m_LocalPosition = worldPosition;
                ct.m_LocalRotation = worldRotation;
            }
            else
            {
                clone.m_Parent = parent.m_GameObject;
                parent.m_GameObject.m_Children.Add(clone);
                if (worldStays)
                {
                    ct.position = worldPosition;
                    ct.rotation = worldRotation;
                    Vector3 ps = parent.lossyScale;
                    ct.m_LocalScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
                }
            }
            if (!Engine.Building)
            {
                Lifecycle.Activate(clone);
            }
            return ReferenceEquals(original, source) ? clone : map[original];
        }

        static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        // New objects with freshly constructed components (field initializers run), no messages yet.
        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<Component> sources)
        {
            GameObject go = new GameObject(src.m_Name, src.transform.GetType(), true);
            go.m_Tag = src.m_Tag;
            go.layer = src.layer;
            go.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = go;
            map[src.transform] = go.transform;
            sources.Add(src.transform);
            for (int i = 1; i < src.m_Components.Count; i++)
            {
                Component s = src.m_Components[i];
                Component c;
                try
                {
                    c = (Component)Activator.CreateInstance(s.GetType(), true);
                }
                catch (TargetInvocationException e)
                {
                    Engine.ReportException(e.InnerException ?? e);
                    continue;
                }
                c.m_GameObject = go;
                Behaviour b = c as Behaviour;
                if ((object)b != null)
                {
                    b.m_Enabled = ((Behaviour)s).m_Enabled;
                }
                go.m_Components.Add(c);
                map[s] = c;
                sources.Add(s);
            }
            foreach (GameObject child in src.m_Children)
            {
                GameObject copy = CloneTree(child, map, sources);
                copy.m_Parent = go;
                go.m_Children.Add(copy);
            }
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
            {
                f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            // A null field stays null in this stub, whereas Unity's serializer fills a null field
            // of a serializable plain class with a new instance when cloning.
            if (value == null)
            {
                return null;
            }
            Object o = value as Object;
            if ((object)o != null)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string)
            {
                return value;
            }
            if (depth >= MaxDepth)
            {
                return t.IsValueType ? value : null;
            }
            System.Array array = value as System.Array;
            if (array != null)
            {
                Type element = t.GetElementType();
                if (element.IsPrimitive || element.IsEnum || element == typeof(string))
                {
                    return array.Clone();
                }
                System.Array copy = System.Array.CreateInstance(element, array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)value;
                IList copy = (IList)Activator.CreateInstance(t, list.Count);
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map, depth + 1));
                }
                return copy;
            }
            FieldInfo[] fields = Fields(t);
            if (t.IsValueType)
            {
                // value is already a boxed copy; only fields holding references need work.
                if (fields.Length > 0)
                {
                    CopyFields(value, value, map, depth + 1);
                }
                return value;
            }
            object instance = t.GetConstructor(Flags & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(value, instance, map, depth + 1);
            return instance;
        }

        // Unity-serialized fields: public or [SerializeField], not [NonSerialized]/readonly/static, of a
        // serializable type. Plain engine data classes (curves, events) copy all their non-[NonSerialized]
        // fields; engine components keep private state through CopyStandInStateFrom instead.
        // Value types list only the fields that hold references (the rest came with the boxed copy).
        static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] cached;
            if (s_Fields.TryGetValue(type, out cached))
            {
                return cached;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && !IsCoreBase(t); t = t.BaseType)
            {
                bool engineData = t.Assembly == s_Engine && !typeof(Object).IsAssignableFrom(t);
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false) || !IsSerializable(f.FieldType))
                    {
                        continue;
                    }
                    if (!engineData && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
                    {
                        continue;
                    }
                    if (type.IsValueType && (f.FieldType.IsPrimitive || f.FieldType.IsEnum || f.FieldType == typeof(string) || (f.FieldType.IsValueType && Fields(f.FieldType).Length == 0)))
                    {
                        continue;
                    }
                    list.Add(f);
                }
            }
            cached = list.ToArray();
            s_Fields[type] = cached;
            return cached;
        }

        static bool IsCoreBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(GameObject);
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsPointer || t.IsByRef || t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t))
            {
                return false;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsElement(t.GetGenericArguments()[0]);
            }
            if (t.Assembly == s_Engine)
            {
                return true;
            }
            if (t.Namespace != null && t.Namespace.StartsWith("System", StringComparison.Ordinal))
            {
                return false;
            }
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static bool IsElement(Type t)
        {
            return !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializable(t);
        }
    }
}
