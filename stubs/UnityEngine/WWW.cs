// Stand-in for Unity's WWW: reads file:// URLs at once (a folder reads as an asset bundle); there is no network.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        private readonly string m_url;
        private byte[] m_bytes = new byte[0];
        private AssetBundle m_assetBundle;
        private string m_error;

        public WWW(string url)
        {
            m_url = url;
            string path = url.StartsWith("file://") ? url.Substring("file://".Length) : null;
            if (path == null)
            {
                m_error = "Could not resolve host: no network";
            }
            else if (Directory.Exists(path))
            {
                m_assetBundle = AssetBundle.FromFolder(path);
            }
            else if (File.Exists(path))
            {
                m_bytes = File.ReadAllBytes(path);
            }
            else
            {
                m_error = "Couldn't open file " + path;
            }
        }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            WWW www = new WWW(url);
            if (www.error == null)
            {
                Caching.s_cached.Add(url + "#" + version);
            }
            return www;
        }

        public string url
        {
            get { return m_url; }
        }

        public bool isDone
        {
            get { return true; }
        }

        public float progress
        {
            get { return 1f; }
        }

        public string error
        {
            get { return m_error; }
        }

        public byte[] bytes
        {
            get { return m_bytes; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(m_bytes); }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (m_assetBundle == null && m_error == null)
                {
                    m_assetBundle = AssetBundle.FromArchive(m_bytes);
                }
                return m_assetBundle;
            }
        }

        public void Dispose()
        {
        }
    }
}
