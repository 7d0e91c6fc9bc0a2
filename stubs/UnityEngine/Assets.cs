// Stand-in for Unity's asset types (Sprite, Material, Texture, Shader, AudioClip, TextAsset, ScriptableObject ...),
// Resources and AssetBundle: assets are blank instances; prefabs are blank objects carrying the asked-for component.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = type.Name;
            Placeholders.Fill(so);
            Lifecycle.CallMethod(so, "Awake", null);
            Lifecycle.CallMethod(so, "OnEnable", null);
            return so;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

        public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
        public byte[] bytes { get { return m_Bytes; } }
        public override string ToString() { return text; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 64;
        public virtual int height { get; set; } = 64;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D() { }

        // Nothing is decoded: the size comes from a PNG header, otherwise Unity's 8x8 "no image" texture.
        internal static Texture2D FromBytes(byte[] data)
        {
            bool png = data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
            return png ? new Texture2D(data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19], data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23]) : new Texture2D(8, 8);
        }
    }

    public class Cubemap : Texture
    {
    }

    public sealed class Sprite : Object
    {
        public Rect rect { get; internal set; } = new Rect(0f, 0f, 64f, 64f);
        public Texture2D texture { get; internal set; }

        /// <summary>
        /// The pivot is ignored and not kept, whereas Unity's Sprite.Create stores it as the
        /// sprite's pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// The body is empty, so no global value is set, unlike Unity, which sets the named color
        /// for all shaders.
        /// </summary>
        public static void SetGlobalColor(string name, Color value) { }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        internal Material() { }
        public Color GetColor(string name) { return properties.TryGetValue(name, out object v) ? (Color)v : Color.white; }
        public void SetColor(string name, Color value) { properties[name] = value; }
        public void SetFloat(string name, float value) { properties[name] = value; }
    }

    public class RuntimeAnimatorController : Object
    {
        // Host setting: the controller's exit transitions (a state that has played its length goes on to the next).
        public readonly Dictionary<string, string> Transitions = new Dictionary<string, string>();
    }

    public sealed class AudioClip : Object
    {
        public float length { get; internal set; } = 1f;
    }

    public static class Resources
    {
        static readonly Dictionary<string, byte[]> texts = new Dictionary<string, byte[]>();
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        internal static void Reset()
        {
            texts.Clear();
            loaded.Clear();
        }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        // The same path and type give the same asset, as in Unity; a text asset exists only when the host fed it.
        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = path + "|" + systemTypeInstance.FullName;
            if (!loaded.TryGetValue(key, out Object asset) || !asset)
            {
                if (systemTypeInstance == typeof(TextAsset) || systemTypeInstance == typeof(Object))
                {
                    asset = texts.TryGetValue(path, out byte[] b) ? new TextAsset(b) : null;
                }
                else
                {
                    // Any path gives a blank asset here, where Unity returns null for a path
                    // holding no asset of that type.
                    asset = Placeholders.CreateAsset(systemTypeInstance, path.Split('/').Last());
                }
                if (asset != null)
                {
                    asset.name = path.Split('/').Last();
                    loaded[key] = asset;
                }
            }
            return asset;
        }

        // Text assets: those the host fed under that folder. Other types: one blank asset of each concrete class of that
        // type (for a component type, a prefab carrying it), as if the project held one of each; the same ones each time.
        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance == typeof(TextAsset) || systemTypeInstance == typeof(Object))
            {
                string prefix = path.TrimEnd('/') + "/";
                return texts.Keys.Where(k => path == "" || k.StartsWith(prefix)).OrderBy(k => k).Select(k => Load(k, typeof(TextAsset))).ToArray();
            }
            var found = new List<Object>();
            // The folder is never looked into; the path only keys the cache. Unity, by contrast,
            // returns just the assets found under that folder.
            foreach (Type t in ConcreteTypes(systemTypeInstance))
            {
                string key = "*" + path + "|" + t.FullName;
                if (!loaded.TryGetValue(key, out Object asset) || !asset)
                {
                    asset = Placeholders.CreateAsset(t, t.Name);
                    loaded[key] = asset;
                }
                if (asset != null)
                {
                    found.Add(systemTypeInstance.IsInstanceOfType(asset) ? asset : ((Component)asset).gameObject);
                }
            }
            return found.ToArray();
        }

        // The program's own assemblies, so their types can be listed before anything else touched them.
        static void LoadReferences(System.Reflection.Assembly a)
        {
            if (a == null || !scanned.Add(a.FullName))
            {
                return;
            }
            foreach (System.Reflection.AssemblyName n in a.GetReferencedAssemblies())
            {
                if (!n.Name.StartsWith("System") && !n.Name.StartsWith("Microsoft") && n.Name != "netstandard" && n.Name != "mscorlib")
                {
                    try
                    {
                        LoadReferences(System.Reflection.Assembly.Load(n));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        static readonly HashSet<string> scanned = new HashSet<string>();

        static IEnumerable<Type> ConcreteTypes(Type type)
        {
            var types = new List<Type>();
            if (!type.IsAbstract && !type.ContainsGenericParameters && type != typeof(GameObject) && type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component))
            {
                types.Add(type);
            }
            LoadReferences(System.Reflection.Assembly.GetEntryAssembly());
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a == typeof(Object).Assembly || a.IsDynamic)
                {
                    continue;
                }
                Type[] all;
                try
                {
                    all = a.GetTypes();
                }
                catch (System.Reflection.ReflectionTypeLoadException e)
                {
                    all = e.Types.Where(t => t != null).ToArray();
                }
                types.AddRange(all.Where(t => t != type && type.IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters && typeof(Object).IsAssignableFrom(t)));
            }
            return types.OrderBy(t => t.FullName);
        }
    }
}
