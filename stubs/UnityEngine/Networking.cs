// Stand-in for the Unity engine (see README.md): asset bundle downloads, served by an in-process table url -> bundle.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        /// <summary> The web server: bundles that the host part serves, by url </summary>
        internal static readonly Dictionary<string, AssetBundle> s_server = new Dictionary<string, AssetBundle>();

        internal string m_url;
        internal AssetBundle m_bundle;

        /// <summary> Downloads on the next frame </summary>
        public AsyncOperation Send()
        {
            return new AsyncOperation(() => s_server.TryGetValue(m_url, out m_bundle));
        }
    }

    public static class UnityWebRequestAssetBundle
    {
        public static UnityWebRequest GetAssetBundle(string uri)
        {
            return new UnityWebRequest { m_url = uri };
        }

        public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc)
        {
            return GetAssetBundle(uri);
        }
    }

    public static class DownloadHandlerAssetBundle
    {
        public static AssetBundle GetContent(UnityWebRequest www)
        {
            return www.m_bundle;
        }
    }
}
