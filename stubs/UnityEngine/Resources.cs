// Stand-in for UnityEngine.Resources and TextAsset: assets read from the plain files under
// Host.AssetsPath/Resources (formats: see AssetFiles).
using System;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static string Folder => System.IO.Path.Combine(Host.AssetsPath, "Resources");
        public static Object Load(string path) => AssetFiles.Load(Folder, path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance) => AssetFiles.Load(Folder, path, systemTypeInstance);
        public static T Load<T>(string path) where T : Object => (T)AssetFiles.Load(Folder, path, typeof(T));
        public static Object[] LoadAll(string path) => AssetFiles.LoadAll(Folder, path, typeof(Object));
        public static Object[] LoadAll(string path, Type systemTypeInstance) => AssetFiles.LoadAll(Folder, path, systemTypeInstance);
        public static T[] LoadAll<T>(string path) where T : Object => AssetFiles.LoadAll(Folder, path, typeof(T)).Cast<T>().ToArray();
        /// <summary>
        /// Unlike Unity, which frees unreferenced assets, this unloads nothing and returns an
        /// operation that has already finished.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Finish(); return op; }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text => Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
        public byte[] bytes => data;
        public override string ToString() => text;
    }
}
