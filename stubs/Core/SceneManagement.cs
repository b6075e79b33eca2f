// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes registered by the host, loaded single or additive at the next frame.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    internal sealed class SceneData
    {
        public string name;
        public int handle;
        public bool loaded;
        public readonly List<GameObject> roots = new List<GameObject>();
    }

    public struct Scene
    {
        internal readonly SceneData m_Data;

        internal Scene(SceneData data)
        {
            m_Data = data;
        }

        public int handle
        {
            get { return m_Data == null ? 0 : m_Data.handle; }
        }

        public string name
        {
            get { return m_Data == null ? null : m_Data.name; }
        }

        public GameObject[] GetRootGameObjects()
        {
            return m_Data == null ? new GameObject[0] : m_Data.roots.ToArray();
        }

        public static bool operator ==(Scene lhs, Scene rhs)
        {
            return lhs.handle == rhs.handle;
        }

        public static bool operator !=(Scene lhs, Scene rhs)
        {
            return lhs.handle != rhs.handle;
        }

        public override bool Equals(object other)
        {
            return other is Scene && ((Scene)other).handle == handle;
        }

        public override int GetHashCode()
        {
            return handle;
        }
    }

    public class SceneManager
    {
        sealed class Pending
        {
            public string name;
            public LoadSceneMode mode;
            public SceneData unload;
            public AsyncOperation op;
        }

        static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        static readonly List<SceneData> s_Loaded = new List<SceneData>();
        static readonly List<Pending> s_Pending = new List<Pending>();
        static SceneData s_Active;
        static SceneData s_Ddol;
        static SceneData s_Building;
        static int s_NextHandle = 1;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        // ---- internal plumbing for the engine ----

        internal static void Register(string name, Action build)
        {
            s_Builders[name] = build;
        }

        internal static bool IsRegistered(string name)
        {
            return name != null && s_Builders.ContainsKey(name);
        }

        internal static IEnumerable<SceneData> LoadedScenes
        {
            get { return s_Loaded; }
        }

        internal static SceneData DdolScene
        {
            get { return s_Ddol; }
        }

        internal static SceneData Ddol
        {
            get
            {
                if (s_Ddol == null)
                {
                    s_Ddol = new SceneData { name = "DontDestroyOnLoad", handle = s_NextHandle++, loaded = true };
                }
                return s_Ddol;
            }
        }

        // Where new objects go: the scene being built, else the active scene.
        internal static SceneData Target
        {
            get { return s_Building ?? ActiveData; }
        }

        static SceneData ActiveData
        {
            get
            {
                if (s_Active == null)
                {
                    s_Active = s_Loaded.Count > 0 ? s_Loaded[0] : NewScene("Untitled");
                }
                return s_Active;
            }
        }

        static SceneData NewScene(string name)
        {
            SceneData s = new SceneData { name = name, handle = s_NextHandle++, loaded = true };
            s_Loaded.Add(s);
            return s;
        }

        internal static void ResetStandIn()
        {
            s_Builders.Clear();
            s_Loaded.Clear();
            s_Pending.Clear();
            s_Active = null;
            s_Ddol = null;
            s_Building = null;
            sceneLoaded = null;
        }

        // Runs the loads and unloads asked for before this frame.
        internal static void ProcessPending()
        {
            foreach (Pending p in s_Pending.ToArray())
            {
                s_Pending.Remove(p);
                if (p.unload != null)
                {
                    Unload(p);
                }
                else
                {
                    Load(p);
                }
            }
        }

        static void Load(Pending p)
        {
            if (p.mode == LoadSceneMode.Single)
            {
                foreach (SceneData old in s_Loaded.ToArray())
                {
                    DestroyScene(old);
                }
                foreach (SceneData old in s_Loaded.ToArray())
                {
                    s_Loaded.Remove(old);
                }
            }
            SceneData scene = NewScene(p.name);
            if (p.mode == LoadSceneMode.Single)
            {
                s_Active = scene;
            }
            s_Building = scene;
            Engine.Building = true;
            try
            {
                s_Builders[p.name]();
            }
            catch (Exception e)
            {
                Engine.ReportException(e);
            }
            finally
            {
                Engine.Building = false;
                s_Building = null;
            }
            Engine.Print("scene: " + p.name);
            Lifecycle.AwakeAll();
            UnityAction<Scene, LoadSceneMode> loaded = sceneLoaded;
            if (loaded != null)
            {
                foreach (UnityAction<Scene, LoadSceneMode> handler in loaded.GetInvocationList())
                {
                    try
                    {
                        handler(new Scene(scene), p.mode);
                    }
                    catch (Exception e)
                    {
                        Engine.ReportException(e);
                    }
                }
            }
            if (p.op != null)
            {
                p.op.Complete();
            }
        }

        static void Unload(Pending p)
        {
            SceneData scene = p.unload;
            if (scene.loaded)
            {
                DestroyScene(scene);
                s_Loaded.Remove(scene);
                if (s_Active == scene)
                {
                    s_Active = s_Loaded.Count > 0 ? s_Loaded[0] : null;
                }
            }
            p.op.Complete();
        }

        static void DestroyScene(SceneData scene)
        {
            foreach (GameObject root in scene.roots.ToArray())
            {
                Lifecycle.DestroyNow(root);
            }
            scene.roots.Clear();
            scene.loaded = false;
        }

        static bool Queue(string sceneName, LoadSceneMode mode, AsyncOperation op)
        {
            if (!IsRegistered(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return false;
            }
            s_Pending.Add(new Pending { name = sceneName, mode = mode, op = op });
            return true;
        }

        // ---- public API ----

        public static Scene GetActiveScene()
        {
            return new Scene(ActiveData);
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (scene.m_Data == null || !scene.m_Data.loaded || scene.m_Data == s_Ddol)
            {
                return false;
            }
            s_Active = scene.m_Data;
            return true;
        }

        /// <summary>
        /// Only a loaded scene whose name matches exactly is found here, while Unity also accepts
        /// the scene's path. A miss gives the default Scene, with handle 0 and a null name.
        /// </summary>
        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData s in s_Loaded)
            {
                if (s.name == name)
                {
                    return new Scene(s);
                }
            }
            return default(Scene);
        }

        public static void LoadScene(string sceneName)
        {
            Queue(sceneName, LoadSceneMode.Single, null);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            return Queue(sceneName, mode, op) ? op : null;
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (scene.m_Data == null || !scene.m_Data.loaded || scene.m_Data == s_Ddol)
            {
                Debug.LogError("Scene to unload is invalid");
                return null;
            }
            if (s_Loaded.Count <= 1)
            {
                Debug.LogWarning("Unloading the last loaded scene " + scene.name + " is not supported.");
                return null;
            }
            AsyncOperation op = new AsyncOperation();
            s_Pending.Add(new Pending { name = scene.name, unload = scene.m_Data, op = op });
            return op;
        }
    }
}
