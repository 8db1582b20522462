// Stand-in for UnityEngine.Networking.UnityWebRequestAssetBundle, DownloadHandlerAssetBundle and
// UnityEngine.Caching: the request is a real HTTP GET (so an offline start fails as in Unity); when it
// answers, the bundle named by the URL's last part is opened from the program's own folder
// (AssetBundle.LoadFromFile). Caching records the url/version pairs fetched in this run.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.Networking
{
    public static class UnityWebRequestAssetBundle
    {
        public static UnityWebRequest GetAssetBundle(string uri) => GetAssetBundle(uri, 0u, 0u);
        public static UnityWebRequest GetAssetBundle(string uri, uint crc) => GetAssetBundle(uri, 0u, crc);
        public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc)
            => new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET) { downloadHandler = new DownloadHandlerAssetBundle(uri, version) };
    }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        readonly string uri;
        readonly uint version;
        AssetBundle bundle;
        bool received;

        internal DownloadHandlerAssetBundle(string uri, uint version) { this.uri = uri; this.version = version; }

        internal override void Receive(byte[] body) { received = true; }

        public AssetBundle assetBundle
        {
            get
            {
                if (received && bundle == null)
                {
                    var name = Path.GetFileName(new Uri(uri).AbsolutePath);
                    bundle = AssetBundle.LoadFromFile(name);
                    if (bundle != null) Caching.Add(uri, version);
                }
                return bundle;
            }
        }

        // Only an answered request (not a network or HTTP error) gives a bundle.
        public static AssetBundle GetContent(UnityWebRequest www)
            => www.isNetworkError || www.isHttpError ? null : (www.downloadHandler as DownloadHandlerAssetBundle)?.assetBundle;
    }
}

namespace UnityEngine
{
    public static class Caching
    {
        static readonly HashSet<string> fetched = new HashSet<string>();
        internal static void Add(string url, uint version) => fetched.Add(url + "#" + version);
        public static bool ready => true;
        public static bool IsVersionCached(string url, int version) => fetched.Contains(url + "#" + (uint)version);
        public static bool ClearCache() { fetched.Clear(); return true; }
    }
}
