// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes are built by builders the host registers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal SceneManager.SceneData data;

        public string name { get { return data?.name; } }
        public bool isLoaded { get { return data != null && data.loaded; } }
        public int handle { get { return data?.handle ?? 0; } }
        /// <summary>
        /// Neither an unloaded nor a default Scene throws here: the first yields its roots that are
        /// not destroyed and the second an empty array, unlike Unity, which throws an
        /// ArgumentException for a scene that is not loaded.
        /// </summary>
        public GameObject[] GetRootGameObjects() { return data?.roots.Where(g => !g.m_Destroyed).ToArray() ?? new GameObject[0]; }
        public override bool Equals(object other) { return other is Scene s && s.data == data; }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        internal class SceneData
        {
            public int handle;
            public string name;
            public bool loaded = true;
            public readonly List<GameObject> roots = new List<GameObject>();
        }

        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<SceneData> scenes = new List<SceneData>();
        static readonly List<KeyValuePair<AsyncOperation, Action>> pending = new List<KeyValuePair<AsyncOperation, Action>>();
        static SceneData dontDestroy;
        static SceneData active;
        static SceneData building;
        static int nextHandle = 1;

        internal static void Register(string name, Action builder) { builders[name] = builder; }

        internal static void Reset()
        {
            scenes.Clear();
            pending.Clear();
            builders.Clear();
            dontDestroy = new SceneData { handle = nextHandle++, name = "DontDestroyOnLoad" };
            active = new SceneData { handle = nextHandle++, name = "Untitled" };
            scenes.Add(active);
            building = null;
        }

        static SceneManager() { Reset(); }

        internal static void AddRoot(GameObject go)
        {
            if (go.m_IsAsset)
            {
                return;
            }
            SceneData target = go.m_Scene.data != null && go.m_Scene.data.loaded ? go.m_Scene.data : building ?? active;
            go.m_Scene = new Scene { data = target };
            if (!target.roots.Contains(go))
            {
                target.roots.Add(go);
            }
        }

        internal static void RemoveRoot(GameObject go) { go.m_Scene.data?.roots.Remove(go); }

        internal static void MoveToDontDestroyOnLoad(GameObject root)
        {
            if (root.m_IsAsset || root.m_Scene.data == dontDestroy)
            {
                return;
            }
            RemoveRoot(root);
            root.m_Scene = new Scene { data = dontDestroy };
            dontDestroy.roots.Add(root);
        }

        public static int sceneCount { get { return scenes.Count; } }

        public static Scene GetSceneAt(int index) { return new Scene { data = scenes[index] }; }
        public static Scene GetSceneByName(string name) { return new Scene { data = scenes.FirstOrDefault(s => s.name == name) }; }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            // A name with no builder only warns, and the load is still queued and makes an empty
            // scene, unlike Unity, which logs an error and returns null for a scene missing from
            // the build.
            if (!builders.ContainsKey(sceneName))
            {
                Debug.LogWarning("Scene '" + sceneName + "' has no builder registered; loading it empty.");
            }
            var op = new AsyncOperation();
            pending.Add(new KeyValuePair<AsyncOperation, Action>(op, () => Load(sceneName, mode)));
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.isLoaded)
            {
                return null;
            }
            if (scenes.Count(s => s.loaded) == 1)
            {
                Debug.LogError("Unloading the last loaded scene " + scene.name + " is not supported.");
                return null;
            }
            var op = new AsyncOperation();
            pending.Add(new KeyValuePair<AsyncOperation, Action>(op, () => Unload(scene.data)));
            return op;
        }

        /// <summary>
        /// Queued loads and unloads run only when this is called, and each finishes inside the
        /// call, unlike Unity, which spreads them over frames itself.
        /// </summary>
        internal static void ProcessPending()
        {
            foreach (var p in pending.ToArray())
            {
                if (!p.Key.allowSceneActivation)
                {
                    p.Key.progress = 0.9f;
                    continue;
                }
                pending.Remove(p);
                p.Value();
                p.Key.Complete();
            }
        }

        static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData s in scenes.ToArray())
                {
                    Unload(s);
                }
                scenes.Clear();
            }
            var data = new SceneData { handle = nextHandle++, name = name };
            scenes.Add(data);
            if (mode == LoadSceneMode.Single)
            {
                active = data;
            }
            SceneData previous = building;
            building = data;
            try
            {
                if (builders.TryGetValue(name, out Action builder))
                {
                    builder();
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                building = previous;
            }
        }

        static void Unload(SceneData s)
        {
            foreach (GameObject go in s.roots.ToArray())
            {
                Lifecycle.DestroyNow(go);
            }
            s.loaded = false;
            scenes.Remove(s);
            if (active == s)
            {
                active = scenes.FirstOrDefault() ?? new SceneData { handle = nextHandle++, name = "Untitled" };
                if (!scenes.Contains(active))
                {
                    scenes.Add(active);
                }
            }
        }
    }
}
