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

        public bool isStreamedSceneAssetBundle { get; internal set; }

        public static AssetBundle LoadFromFile(string path) { return new AssetBundle { name = System.IO.Path.GetFileName(path) }; }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            var r = new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) };
            r.Complete();
            return r;
        }

        public static AssetBundle LoadFromMemory(byte[] binary) { return new AssetBundle { name = "memory" }; }

        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
        {
            var r = new AssetBundleCreateRequest { assetBundle = LoadFromMemory(binary) };
            r.Complete();
            return r;
        }

        public static AssetBundle[] GetAllLoadedAssetBundles() { return loaded.Where(b => b).ToArray(); }

        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            foreach (AssetBundle b in loaded.ToArray())
            {
                b.Unload(unloadAllObjects);
            }
        }

        public bool Contains(string name) { return true; }
        public string[] GetAllAssetNames() { return assets.Keys.ToArray(); }
        public string[] GetAllScenePaths() { return new string[0]; }

        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
        public Object LoadAsset(string name) { return LoadAsset(name, typeof(GameObject)); }

        // The same name and type give the same blank asset.
        public Object LoadAsset(string name, Type type)
        {
            string key = name + "|" + type.FullName;
            if (!assets.TryGetValue(key, out Object asset) || !asset)
            {
                asset = Placeholders.CreateAsset(type, System.IO.Path.GetFileNameWithoutExtension(name));
                assets[key] = asset;
            }
            return asset;
        }

        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return LoadAssetAsync(name, typeof(T)); }

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            var r = new AssetBundleRequest { asset = LoadAsset(name, type) };
            r.Complete();
            return r;
        }

        public T[] LoadAllAssets<T>() where T : Object { return new T[0]; }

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

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
        public Object[] allAssets { get { return asset != null ? new[] { asset } : new Object[0]; } }
    }
}
