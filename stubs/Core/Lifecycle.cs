// Stand-in for Unity's native object lifecycle (Unity engine): messages by reflection, activation, destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
    // Message.Count doubles as "no message filter" in Engine.ActiveComponents.
    internal enum Message
    {
        Awake,
        OnEnable,
        Start,
        Update,
        LateUpdate,
        OnDisable,
        OnDestroy,
        OnApplicationPause,
        Count
    }

    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, MethodInfo[]> s_Cache = new Dictionary<Type, MethodInfo[]>();
        static readonly Type[] s_PauseArgs = { typeof(bool) };

        // The most derived declaration wins, whatever its access modifier.
        static MethodInfo[] Table(Type type)
        {
            MethodInfo[] table;
            if (s_Cache.TryGetValue(type, out table))
            {
                return table;
            }
            table = new MethodInfo[(int)Message.Count];
            for (int i = 0; i < table.Length; i++)
            {
                Message m = (Message)i;
                Type[] args = m == Message.OnApplicationPause ? s_PauseArgs : Type.EmptyTypes;
                for (Type t = type; t != null && t != typeof(Component) && table[i] == null; t = t.BaseType)
                {
                    table[i] = t.GetMethod(m.ToString(), Flags, null, args, null);
                }
            }
            s_Cache[type] = table;
            return table;
        }

        internal static bool Has(Component c, Message m)
        {
            return m == Message.Count || Table(c.GetType())[(int)m] != null;
        }

        internal static void Send(Component c, Message m, object arg = null)
        {
            MethodInfo method = Table(c.GetType())[(int)m];
            if (method == null)
            {
                return;
            }
            try
            {
                object result = method.Invoke(c, BindingFlags.DoNotWrapExceptions, null, arg == null ? null : new[] { arg }, null);
                IEnumerator routine = result as IEnumerator;
                if (m == Message.Start && routine != null && c is MonoBehaviour)
                {
                    ((MonoBehaviour)c).StartCoroutine(routine);
                }
            }
            catch (Exception e)
            {
                Engine.ReportException(e);
            }
        }
    }

    internal static class Lifecycle
    {
        // Awake once, then OnEnable if the component's switch is on.
        internal static void Awaken(Component c)
        {
            if (c.m_Destroyed || !c.m_GameObject.activeInHierarchy)
            {
                return;
            }
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                Messages.Send(c, Message.Awake);
                if (c.m_Destroyed || !c.m_GameObject.activeInHierarchy)
                {
                    return;
                }
            }
            if (!c.m_EnabledState && c.StandInEnabled)
            {
                c.m_EnabledState = true;
                Messages.Send(c, Message.OnEnable);
            }
        }

        static void Disable(Component c)
        {
            if (c.m_EnabledState)
            {
                c.m_EnabledState = false;
                Messages.Send(c, Message.OnDisable);
            }
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb != null)
            {
                Scheduler.StopAll(mb);
            }
        }

        internal static void ActivityChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (!wasActive && now)
            {
                Activate(go);
            }
            else if (wasActive && !now)
            {
                Deactivate(go);
            }
        }

        // go has just become active in the hierarchy (deferred while a scene builder runs).
        internal static void Activate(GameObject go)
        {
            if (Engine.Building || go.m_Destroyed || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                Awaken(c);
            }
            foreach (GameObject child in go.m_Children.ToArray())
            {
                if (child.m_ActiveSelf)
                {
                    Activate(child);
                }
            }
        }

        // go has just become inactive: OnDisable and coroutine stop over the part that was active.
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                Disable(c);
            }
            foreach (GameObject child in go.m_Children.ToArray())
            {
                if (child.m_ActiveSelf)
                {
                    Deactivate(child);
                }
            }
        }

        // After a scene builder: Awake/OnEnable for every active component not yet awoken, in hierarchy order.
        internal static void AwakeAll()
        {
            foreach (GameObject root in Engine.LiveRoots())
            {
                Activate(root);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if ((object)o == null || o.m_Destroyed)
            {
                return;
            }
            GameObject go = o as GameObject;
            Component c = o as Component;
            if ((object)go != null)
            {
                DestroyGameObject(go);
            }
            else if ((object)c != null)
            {
                if (c is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    return;
                }
                Disable(c);
                if (c.m_Awoken)
                {
                    Messages.Send(c, Message.OnDestroy);
                }
                if ((object)c.m_GameObject != null)
                {
                    c.m_GameObject.m_Components.Remove(c);
                }
                c.m_Destroyed = true;
            }
            else
            {
                o.m_Destroyed = true;
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.activeInHierarchy)
            {
                Deactivate(go);
            }
            List<GameObject> tree = new List<GameObject>();
            Walk(go, tree);
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (c.m_Awoken && !c.m_Destroyed)
                    {
                        Messages.Send(c, Message.OnDestroy);
                    }
                }
            }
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
            MarkDestroyed(tree);
        }

        internal static void Walk(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (GameObject child in go.m_Children)
            {
                Walk(child, into);
            }
        }

        // Marks a whole tree destroyed without messages (also used by Engine.Reset).
        internal static void MarkDestroyed(List<GameObject> tree)
        {
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.m_Components)
                {
                    c.m_Destroyed = true;
                    c.m_EnabledState = false;
                    MonoBehaviour mb = c as MonoBehaviour;
                    if ((object)mb != null)
                    {
                        Scheduler.StopAll(mb);
                    }
                }
                g.m_Destroyed = true;
            }
        }
    }
}
