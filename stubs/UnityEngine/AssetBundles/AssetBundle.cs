// Stand-in for UnityEngine.AssetBundle: a bundle is the folder Host.AssetsPath + "/AssetBundles/<name>"
// of plain data files (formats: see AssetFiles), opened by name; LoadAsset returns what such a file
// holds ("Assets/x/Name.asset" is looked up as "Assets/x/Name", then as a file "Name.*" anywhere in
// the bundle, any case), or null. A bundle loads once until unloaded; Unload(true) destroys the
// assets taken from it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> loaded = new List<AssetBundle>();
        readonly string folder;
        readonly HashSet<Object> taken = new HashSet<Object>();

        AssetBundle(string name, string folder) { this.name = name; this.folder = folder; }

        // path: the bundle's folder, or any path whose last part names a folder under AssetBundles/.
        public static AssetBundle LoadFromFile(string path)
        {
            loaded.RemoveAll(b => !b);
            var name = Path.GetFileName((path ?? "").TrimEnd('/', '\\'));
            var folder = Directory.Exists(path ?? "") ? path : Path.Combine(Host.AssetsPath, "AssetBundles", name);
            if (name.Length == 0 || !Directory.Exists(folder))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            if (loaded.Any(b => b.name == name))
            {
                Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            var bundle = new AssetBundle(name, folder);
            loaded.Add(bundle);
            return bundle;
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path) => new AssetBundleCreateRequest(LoadFromFile(path));

        public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles() => loaded.ToArray();

        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            foreach (var b in loaded.ToArray()) b.Unload(unloadAllObjects);
        }

        public bool Contains(string name) => Find(name, typeof(Object)) != null;

        public string[] GetAllAssetNames()
            => Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta"))
                .Select(f => Path.GetRelativePath(folder, f).Replace('\\', '/').ToLowerInvariant()).ToArray();

        public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));
        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;
        public Object LoadAsset(string name, Type type) => Take(Find(name, type));

        public AssetBundleRequest LoadAssetAsync(string name, Type type) => new AssetBundleRequest(new[] { LoadAsset(name, type) });
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object => LoadAssetAsync(name, typeof(T));

        public Object[] LoadAllAssets() => LoadAllAssets(typeof(Object));
        public T[] LoadAllAssets<T>() where T : Object => LoadAllAssets(typeof(T)).Cast<T>().ToArray();
        public Object[] LoadAllAssets(Type type) => Alive() ? AssetFiles.LoadAll(folder, "", type).Select(Take).ToArray() : new Object[0];
        public AssetBundleRequest LoadAllAssetsAsync(Type type) => new AssetBundleRequest(LoadAllAssets(type));

        // The asset and what its folder holds (an atlas's sprites as files in a folder of its name).
        public T[] LoadAssetWithSubAssets<T>(string name) where T : Object => LoadAssetWithSubAssets(name, typeof(T)).Cast<T>().ToArray();
        public Object[] LoadAssetWithSubAssets(string name, Type type)
        {
            if (!Alive() || string.IsNullOrEmpty(name)) return new Object[0];
            var all = AssetFiles.LoadAll(folder, Strip(name), type);
            if (all.Length == 0) all = AssetFiles.LoadAll(folder, ByName(name), type);
            return all.Select(Take).ToArray();
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            loaded.Remove(this);
            if (unloadAllLoadedObjects)
                foreach (var o in taken) if (o) DestroyImmediate(o, true);
            taken.Clear();
        }

        bool Alive() => loaded.Contains(this);
        static string Strip(string name) => Path.ChangeExtension(name.Replace('\\', '/'), null);

        Object Find(string name, Type type)
        {
            if (!Alive() || string.IsNullOrEmpty(name)) return null;
            return AssetFiles.Load(folder, Strip(name), type) ?? AssetFiles.Load(folder, ByName(name), type);
        }

        // Where the bundle holds an asset of this file name (any folder, any case).
        string ByName(string name)
        {
            var stem = Path.GetFileName(Strip(name));
            var file = Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f)
                .FirstOrDefault(f => !f.EndsWith(".meta") && string.Equals(Path.GetFileNameWithoutExtension(f), stem, StringComparison.OrdinalIgnoreCase));
            return file == null ? stem : Strip(Path.GetRelativePath(folder, file));
        }

        Object Take(Object asset)
        {
            if (asset != null) taken.Add(asset);
            return asset;
        }
    }

    // Stand-in for UnityEngine.AssetBundleCreateRequest: the bundle is opened at once, so it is done.
    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundleCreateRequest(AssetBundle bundle) { assetBundle = bundle; Finish(); }
        public AssetBundle assetBundle { get; }
    }

    // Stand-in for UnityEngine.AssetBundleRequest: the assets are read at once, so it is done.
    public class AssetBundleRequest : AsyncOperation
    {
        internal AssetBundleRequest(Object[] assets) { allAssets = assets.Where(a => a != null).ToArray(); Finish(); }
        public Object asset => allAssets.FirstOrDefault();
        public Object[] allAssets { get; }
    }
}
