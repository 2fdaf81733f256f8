// Stand-in for Unity's WWW: reads file:// URLs at once (a folder reads as an asset bundle); http requests go, at once,
// only to the web server on this machine that Host.WebHost names, else fail for want of a network.
using System;
using System.Collections;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        private readonly string m_url;
        private byte[] m_bytes = new byte[0];
        private AssetBundle m_assetBundle;
        private string m_error;

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, byte[] postData, Hashtable headers)
        {
            m_url = url;
            string path = url.StartsWith("file://") ? url.Substring("file://".Length) : null;
            if (path == null)
            {
                Request(Host.WebTarget(url), postData, headers);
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

        private void Request(Uri target, byte[] postData, Hashtable headers)
        {
            if (target == null)
            {
                m_error = "Could not resolve host: no network";
                return;
            }
            try
            {
                using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) })
                {
                    ByteArrayContent content = postData == null ? null : new ByteArrayContent(postData);
                    if (content != null && headers != null && headers["Content-Type"] != null)
                    {
                        content.Headers.TryAddWithoutValidation("Content-Type", headers["Content-Type"].ToString());
                    }
                    HttpResponseMessage response = (content == null ? client.GetAsync(target) : client.PostAsync(target, content)).Result;
                    m_bytes = response.Content.ReadAsByteArrayAsync().Result;
                    m_error = response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (AggregateException e)
            {
                m_error = e.InnerException.Message;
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
