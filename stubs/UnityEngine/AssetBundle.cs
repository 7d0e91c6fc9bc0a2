// Stand-in for UnityEngine.AssetBundle (Unity engine): blank bundles whose assets are blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> loaded = new List<AssetBundle>();
        readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        internal AssetBundle() { loaded.Add(this); }

        public static AssetBundle LoadFromFile(string path) { return new AssetBundle { name = System.IO.Path.GetFileName(path) }; }

        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }

        // The same name and type give the same blank asset.
        public Object LoadAsset(string name, Type type)
        {
            // Any name gives an asset here, where Unity returns null for a name the bundle does
            // not hold.
            string key = name + "|" + type.FullName;
            if (!assets.TryGetValue(key, out Object asset) || !asset)
            {
                asset = Placeholders.CreateAsset(type, System.IO.Path.GetFileNameWithoutExtension(name));
                assets[key] = asset;
            }
            return asset;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object a in assets.Values)
                {
                    Lifecycle.DestroyNow(a);
                }
            }
            assets.Clear();
            loaded.Remove(this);
            m_Destroyed = true;
        }
    }
}
