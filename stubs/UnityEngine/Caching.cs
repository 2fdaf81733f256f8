// Stand-in for Unity's Caching: remembers which URL versions LoadFromCacheOrDownload has read.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Caching
    {
        internal static readonly HashSet<string> s_cached = new HashSet<string>();

        public static bool enabled
        {
            get { return true; }
        }

        public static bool ready
        {
            get { return true; }
        }

        public static bool Authorize(string name, string domain, long size, string signature)
        {
            return true;
        }

        public static bool Authorize(string name, string domain, long size, int expiration, string signature)
        {
            return true;
        }

        public static bool IsVersionCached(string url, int version)
        {
            return s_cached.Contains(url + "#" + version);
        }

        public static bool CleanCache()
        {
            s_cached.Clear();
            return true;
        }
    }
}
