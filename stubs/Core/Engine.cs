// Stand-in for Unity's player loop (Unity engine): the host's driver for scenes, frames, prefabs and printing.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    public static class Engine
    {
        // Every line the run shows goes through Print.
        public static Action<string> Output = Console.WriteLine;

        // Exceptions thrown by messages, coroutine steps, builders and event handlers (caught and logged).
        public static int ExceptionCount;
        public static Exception LastException;

        // Lines printed through Debug.LogError / LogException.
        public static int ErrorCount;

        internal static bool Building;   // a scene builder is running: Awake/OnEnable deferred
        internal static bool InStep;
        internal static readonly List<GameObject> s_Prefabs = new List<GameObject>();
        static readonly List<KeyValuePair<Object, double>> s_DestroyQueue = new List<KeyValuePair<Object, double>>();

        public static void Print(string line)
        {
            Action<string> output = Output;
            if (output != null)
            {
                output(line);
            }
        }

        public static void RegisterScene(string name, Action build)
        {
            SceneManager.Register(name, build);
        }

        public static bool HasScene(string name)
        {
            return SceneManager.IsRegistered(name);
        }

        // One frame: clock, pending scene loads, Start, Update, coroutines, LateUpdate, destroy queue
        // (as Unity, before rendering), end-of-frame coroutines, destroy queue again for theirs.
        public static void Step(float deltaTime = 1f / 60f)
        {
            if (InStep)
            {
                throw new InvalidOperationException("Engine.Step called from inside a frame.");
            }
            InStep = true;
            try
            {
                // The clock moves by exactly the deltaTime passed in (1/60 s by default), not by
                // the measured length of the frame as in Unity, so the same input always gives the
                // same times.
                Time.Advance(deltaTime);
                SceneManager.ProcessPending();
                StartPending();
                Send(Message.Update);
                Scheduler.Resume(false);
                Send(Message.LateUpdate);
                ProcessDestroyQueue();
                Scheduler.Resume(true);
                ProcessDestroyQueue();
            }
            finally
            {
                InStep = false;
            }
        }

        // Frames at 60 a second.
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds * 60.0 - 1e-4);
            for (int i = 0; i < frames; i++)
            {
                Step(1f / 60f);
            }
        }

        // Destroys everything (without messages), forgets scenes and registrations, clock to 0.
        public static void Reset()
        {
            if (InStep)
            {
                throw new InvalidOperationException("Engine.Reset called from inside a frame.");
            }
            List<GameObject> tree = new List<GameObject>();
            foreach (GameObject root in LiveRoots())
            {
                Lifecycle.Walk(root, tree);
            }
            foreach (GameObject prefab in s_Prefabs)
            {
                Lifecycle.Walk(prefab, tree);
            }
            Lifecycle.MarkDestroyed(tree);
            Scheduler.Reset();
            SceneManager.ResetStandIn();
            s_Prefabs.Clear();
            s_DestroyQueue.Clear();
            Building = false;
            ExceptionCount = 0;
            ErrorCount = 0;
            LastException = null;
            Time.ResetStandIn();
            Application.ResetStandIn();
            Input.ResetStandIn();
            PlayerPrefs.ResetStandIn();
            Pointer.ResetStandIn();
            Store.ResetStandIn();
            UnityEngine.AI.NavMesh.ResetStandIn();
            DarkTonic.MasterAudio.MasterAudio.ResetStandIn();
        }

        // Turns a root object into a prefab asset: in no scene, no messages, not found by lookups;
        // Object.Instantiate(prefab) gives live copies.
        public static GameObject MakePrefab(GameObject go)
        {
            if ((object)go == null || go.m_Destroyed)
            {
                throw new ArgumentNullException("go");
            }
            if ((object)go.m_Parent != null)
            {
                throw new ArgumentException("MakePrefab needs a root object: " + go.m_Name);
            }
            if (go.m_Prefab)
            {
                return go;
            }
            bool wasActive = go.activeInHierarchy;
            if (go.m_Scene != null)
            {
                go.m_Scene.roots.Remove(go);
            }
            go.m_Scene = null;
            go.m_Prefab = true;
            s_Prefabs.Add(go);
            if (wasActive)
            {
                Lifecycle.Deactivate(go);
            }
            return go;
        }

        // Root objects of every loaded scene in load order, DontDestroyOnLoad last (a snapshot).
        public static IEnumerable<GameObject> LiveRoots()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (SceneData scene in SceneManager.LoadedScenes)
            {
                roots.AddRange(scene.roots);
            }
            if (SceneManager.DdolScene != null)
            {
                roots.AddRange(SceneManager.DdolScene.roots);
            }
            return roots;
        }

        // Sends OnApplicationPause(paused) to every active, enabled component.
        public static void ApplicationPause(bool paused)
        {
            foreach (Component c in ActiveComponents(Message.OnApplicationPause))
            {
                if (!c.m_Destroyed && c.m_EnabledState)
                {
                    Messages.Send(c, Message.OnApplicationPause, paused);
                }
            }
        }

        internal static void ReportException(Exception e)
        {
            ExceptionCount++;
            LastException = e;
            Debug.LogException(e);
        }

        internal static bool IsAsset(Object obj)
        {
            GameObject go = obj as GameObject;
            if ((object)go == null && obj is Component)
            {
                go = ((Component)obj).m_GameObject;
            }
            return (object)go != null && go.IsPrefab;
        }

        internal static void QueueDestroy(Object obj, float t)
        {
            if ((object)obj == null || obj.m_Destroyed)
            {
                return;
            }
            if (IsAsset(obj))
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            s_DestroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + Math.Max(0f, t)));
        }

        static void ProcessDestroyQueue()
        {
            while (true)
            {
                int index = s_DestroyQueue.FindIndex(e => e.Value <= Time.s_Time + 1e-6);
                if (index < 0)
                {
                    return;
                }
                Object obj = s_DestroyQueue[index].Key;
                s_DestroyQueue.RemoveAt(index);
                Lifecycle.DestroyNow(obj);
            }
        }

        // Components on active objects of the loaded scenes, in hierarchy order (Message.Count: all).
        internal static List<Component> ActiveComponents(Message filter)
        {
            List<Component> list = new List<Component>();
            foreach (GameObject root in LiveRoots())
            {
                Collect(root, filter, list);
            }
            return list;
        }

        static void Collect(GameObject go, Message filter, List<Component> list)
        {
            if (!go.m_ActiveSelf)
            {
                return;
            }
            foreach (Component c in go.m_Components)
            {
                if (Messages.Has(c, filter))
                {
                    list.Add(c);
                }
            }
            foreach (GameObject child in go.m_Children)
            {
                Collect(child, filter, list);
            }
        }

        // Start for every enabled component not yet started, before its first Update; repeated so
        // objects made by a Start are started in the same frame.
        static void StartPending()
        {
            for (int round = 0; round < 16; round++)
            {
                bool any = false;
                foreach (Component c in ActiveComponents(Message.Count))
                {
                    if (!c.m_Started && c.m_Awoken && c.m_EnabledState && !c.m_Destroyed)
                    {
                        c.m_Started = true;
                        any = true;
                        Messages.Send(c, Message.Start);
                    }
                }
                if (!any)
                {
                    return;
                }
            }
        }

        static void Send(Message m)
        {
            foreach (Component c in ActiveComponents(m))
            {
                if (c.m_Started && c.m_EnabledState && !c.m_Destroyed)
                {
                    Messages.Send(c, m);
                }
            }
        }
    }
}
