// Stand-in for the Unity engine's object lifecycle: message methods found by reflection, activation, destruction.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        internal static int creatingAssets;
        static readonly List<GameObject> gameObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void Register(GameObject go)
        {
            gameObjects.Add(go);
            if (!go.m_IsAsset)
            {
                SceneManagement.SceneManager.AddRoot(go);
            }
        }

        internal static GameObject[] AllGameObjects() { return gameObjects.Where(g => !g.m_Destroyed).ToArray(); }

        internal static void Reset()
        {
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            gameObjects.Clear();
            behaviours.Clear();
            pendingStart.Clear();
            pendingDestroy.Clear();
        }

        // A method of the script's class or its bases, whatever its access, by name (first one found).
        internal static MethodInfo FindMethod(Type type, string name)
        {
            lock (methods)
            {
                if (!methods.TryGetValue((type, name), out MethodInfo m))
                {
                    for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                    {
                        m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                            .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
                            .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                    }
                    methods[(type, name)] = m;
                }
                return m;
            }
        }

        // Calls a message method; an exception is logged and the loop goes on, as in Unity.
        internal static object CallMethod(Object target, string name, object arg)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null)
            {
                return null;
            }
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 1 && arg == null && ps[0].ParameterType.IsValueType)
            {
                arg = Activator.CreateInstance(ps[0].ParameterType);
            }
            try
            {
                return m.Invoke(target, ps.Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        // Messages reach the scripts of active objects only, disabled scripts included (as in Unity).
        internal static bool SendMessage(GameObject go, string name, object arg)
        {
            bool found = false;
            if (!go.activeInHierarchy)
            {
                return false;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour && !c.m_Destroyed && FindMethod(c.GetType(), name) != null)
                {
                    found = true;
                    CallMethod(c, name, arg);
                }
            }
            return found;
        }

        internal static Component AddComponent(GameObject go, Type type, bool placeholders)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: '" + type.Name + "' is not a concrete component type");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return go.transform;
            }
            // RequireComponent dependencies are added only when placeholders is true, whereas
            // Unity adds the required components on every AddComponent.
            foreach (RequireComponent req in placeholders ? type.GetCustomAttributes(typeof(RequireComponent), true) : new object[0])
            {
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (t != null && go.GetComponent(t) == null)
                    {
                        AddComponent(go, t, placeholders);
                    }
                }
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(go);
            go.components.Add(c);
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
            }
            if (c is Collider || c is Rigidbody)
            {
                Physics.Register(c);
            }
            if (placeholders)
            {
                Placeholders.Fill(c);
            }
            if (go.activeInHierarchy)
            {
                Activate(c);
            }
            return c;
        }

        internal static void Activate(Component c)
        {
            if (c.m_Destroyed)
            {
                return;
            }
            bool firstAwake = !c.m_Awoken;
            c.m_Awoken = true;
            if (c is MonoBehaviour mb)
            {
                if (firstAwake)
                {
                    CallMethod(mb, "Awake", null);
                    if (mb.m_Destroyed || !mb.gameObject.activeInHierarchy)
                    {
                        return;
                    }
                }
                if (mb.m_Enabled && !mb.m_OnEnabled)
                {
                    mb.m_OnEnabled = true;
                    CallMethod(mb, "OnEnable", null);
                    if (!mb.m_Started && !pendingStart.Contains(mb))
                    {
                        pendingStart.Add(mb);
                    }
                }
            }
            else if (c is Behaviour b && b.m_Enabled)
            {
                b.m_OnEnabled = true;
            }
        }

        internal static void Deactivate(Behaviour b, bool objectInactive)
        {
            if (b.m_OnEnabled)
            {
                b.m_OnEnabled = false;
                if (b is MonoBehaviour)
                {
                    CallMethod(b, "OnDisable", null);
                }
            }
            if (objectInactive && b is MonoBehaviour mb)
            {
                Coroutines.StopAll(mb);
            }
        }

        internal static void HierarchyActiveChanged(GameObject go, bool nowActive)
        {
            if (nowActive)
            {
                foreach (GameObject g in GameObject.Walk(go, false).ToList())
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (g.activeInHierarchy)
                        {
                            Activate(c);
                        }
                    }
                }
            }
            else
            {
                foreach (GameObject g in WasActive(go).ToList())
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c is Behaviour b)
                        {
                            Deactivate(b, true);
                        }
                    }
                }
            }
        }

        // The object and the descendants that were active with it.
        static IEnumerable<GameObject> WasActive(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToArray())
            {
                if (child.gameObject.m_ActiveSelf)
                {
                    foreach (GameObject g in WasActive(child.gameObject))
                    {
                        yield return g;
                    }
                }
            }
        }

        internal static void QueueDestroy(Object obj, float time) { pendingDestroy.Add(new KeyValuePair<Object, float>(obj, time)); }

        internal static void ProcessDestroys()
        {
            foreach (var entry in pendingDestroy.ToArray())
            {
                if (entry.Value <= Time.time)
                {
                    pendingDestroy.Remove(entry);
                    DestroyNow(entry.Key);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.IsAlive(obj))
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    HierarchyActiveChanged(go, false);
                }
                var all = GameObject.Walk(go, true).ToList();
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        DestroyComponent(c);
                    }
                }
                Transform parent = go.transform.parent;
                if (parent != null)
                {
                    parent.children.Remove(go.transform);
                }
                else
                {
                    SceneManagement.SceneManager.RemoveRoot(go);
                }
                foreach (GameObject g in all)
                {
                    g.m_Destroyed = true;
                    gameObjects.Remove(g);
                }
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b && b.m_OnEnabled)
            {
                Deactivate(b, true);
            }
            if (c is MonoBehaviour mb)
            {
                if (mb.m_Awoken)
                {
                    CallMethod(mb, "OnDestroy", null);
                }
                Coroutines.StopAll(mb);
                Coroutines.CancelInvoke(mb, null);
                behaviours.Remove(mb);
                pendingStart.Remove(mb);
            }
            c.m_Destroyed = true;
        }

        internal static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                MonoBehaviour[] batch = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    if (!mb.m_Started && mb.isActiveAndEnabled)
                    {
                        mb.m_Started = true;
                        if (CallMethod(mb, "Start", null) is System.Collections.IEnumerator routine)
                        {
                            mb.StartCoroutine(routine);
                        }
                    }
                }
            }
        }

        // Update, LateUpdate, FixedUpdate and application messages to every started, active and enabled script.
        internal static void Broadcast(string message, object arg = null, bool startedOnly = true)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if ((mb.m_Started || !startedOnly) && mb.isActiveAndEnabled && FindMethod(mb.GetType(), message) != null)
                {
                    CallMethod(mb, message, arg);
                }
            }
        }
    }
}
