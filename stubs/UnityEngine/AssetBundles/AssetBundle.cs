// Stand-in for UnityEngine.AssetBundle and AssetBundleCreateRequest: a bundle is the folder
// Host.AssetsPath + "/AssetBundles/<name>" of plain data files (formats: see AssetFiles). LoadFromFile
// takes that folder itself, or a bundle file (as shipped or downloaded: a short text file holding the
// bundle's name), or a path whose last part is the name; null (and an error) if none is there.
// LoadAsset returns what such a file holds ("Assets/x/Name.asset" is looked up as "Assets/x/Name",
// then as the bundle's file, any case, whose folders and name end that path, e.g. "x/Name.*" or
// "Name.*"), or null, as Unity gives, where none does. A bundle loads once until unloaded
// (a new start, Host.Reset, has none loaded); Unload(true) destroys the assets taken from it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        internal static readonly List<AssetBundle> loaded = new List<AssetBundle>();
        readonly string folder;
        readonly HashSet<Object> taken = new HashSet<Object>();

        AssetBundle(string folder) { this.folder = folder; name = Path.GetFileName(folder); }

        public static AssetBundle LoadFromFile(string path)
        {
            loaded.RemoveAll(b => !b);
            var folder = FolderOf(path ?? "");
            if (folder == null)
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            if (loaded.Any(b => b.folder == folder))
            {
                Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            var bundle = new AssetBundle(folder);
            loaded.Add(bundle);
            return bundle;
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path) => new AssetBundleCreateRequest(LoadFromFile(path));

        static string FolderOf(string path)
        {
            if (Directory.Exists(path)) return Path.GetFullPath(path);
            var root = Path.Combine(Host.AssetsPath, "AssetBundles");
            if (File.Exists(path) && new FileInfo(path).Length < 256)
            {
                var named = File.ReadAllText(path).Trim();
                if (named.Length > 0 && named.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && Directory.Exists(Path.Combine(root, named)))
                    return Path.GetFullPath(Path.Combine(root, named));
            }
            var last = Path.GetFileName(path.TrimEnd('/', '\\'));
            return last.Length > 0 && Directory.Exists(Path.Combine(root, last)) ? Path.GetFullPath(Path.Combine(root, last)) : null;
        }

        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;

        public Object LoadAsset(string name, Type type)
        {
            if (!Alive() || string.IsNullOrEmpty(name)) return null;
            return Take(AssetFiles.Load(folder, Strip(name), type) ?? (ByName(name) is string file ? AssetFiles.Load(folder, file, type) : null));
        }

        // The asset and what its folder holds (an atlas's sprites as files in a folder of its name).
        public T[] LoadAssetWithSubAssets<T>(string name) where T : Object
        {
            if (!Alive() || string.IsNullOrEmpty(name)) return new T[0];
            var all = AssetFiles.LoadAll(folder, Strip(name), typeof(T));
            if (all.Length == 0 && ByName(name) is string file) all = AssetFiles.LoadAll(folder, file, typeof(T));
            return all.Select(Take).OfType<T>().ToArray();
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

        // The bundle's file (any case) whose folders and name end the asked path, the longest such
        // ("Levels/st001" for ".../Levels/st001"), or null: a file of the same name in other folders
        // ("Levels/st001" for ".../Levels/Safe/st001") is not the asked asset.
        string ByName(string name)
        {
            var asked = "/" + Strip(name);
            return Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta"))
                .Select(f => Strip(Path.GetRelativePath(folder, f))).OrderByDescending(f => f.Length).ThenBy(f => f)
                .FirstOrDefault(f => asked.EndsWith("/" + f, StringComparison.OrdinalIgnoreCase));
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
}
