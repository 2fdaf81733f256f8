using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Class desinged to hold bundles versioning and version reading.
/// Manifesto is read from "BundlesManifest.xml" file.
/// </summary>
public class BundlesManifestKeeper : MonoBehaviour
{
    /// <summary>
    /// Holds the WWW for one bundle. Both flags are false when no WWW exists, and IsPreloaded is
    /// also false when the download ended in error.
    /// </summary>
    public class BundleUrlContent
    {
        public WWW BundleWWW { get; set; }

        public bool IsPreloaded
        {
            get {
                return BundleWWW != null && BundleWWW.isDone && BundleWWW.error == null;
            }
        }

        public bool IsDownloading
        {
            get {
                return BundleWWW != null && !BundleWWW.isDone;
            }
        }
    }

    /// <summary>
    /// One manifest entry read from XML attributes. BundleUrlContent is runtime only and is
    /// assigned in ReadManifesto.
    /// </summary>
    [Serializable]
    public class BundleData
    {
        [SerializeField] private int m_version;
        [SerializeField] private int m_size;
        [SerializeField] private string m_path;
        [SerializeField] private string m_fileName;
        [SerializeField] private DateTime m_date;

        [XmlAttribute("version")]
        public int Version
        {
            get { return m_version; }
            set { m_version = value; }
        }

        [XmlAttribute("size")]
        public int Size
        {
            get { return m_size; }
            set { m_size = value; }
        }

        [XmlAttribute("path")]
        public string Path
        {
            get { return m_path; }
            set { m_path = value; }
        }

        [XmlAttribute("fileName")]
        public string FileName
        {
            get { return m_fileName; }
            set { m_fileName = value; }
        }

        [XmlAttribute("date")]
        public DateTime Date
        {
            get { return m_date; }
            set { m_date = value; }
        }

        // non xml fields:
        [XmlIgnore]
        public BundleUrlContent BundleUrlContent { get; set; }
    }

    [Serializable]
    public class ManifestDataSet
    {
        /// <summary>
        /// Not serialized. It is empty after XML deserialization until ReadManifesto fills it,
        /// keyed by lowercased path.
        /// </summary>
        private Dictionary<string, BundleData> m_bundlesData = new Dictionary<string, BundleData>();
        [SerializeField] private List<BundleData> m_bundlesToLoad = new List<BundleData>();

        [XmlArray("bundles")]
        [XmlArrayItem("bundle")]
        public List<BundleData> BundlesToLoad
        {
            get { return m_bundlesToLoad; }
            set { m_bundlesToLoad = value; }
        }

        [XmlIgnore]
        public Dictionary<string, BundleData> BundlesData
        {
            get { return m_bundlesData; }
        }
    }

    /// <summary>
    /// Arguments for Caching.Authorize. The dictionary key is passed as the domain argument, and
    /// expiration is passed only when hasExpiration is set.
    /// </summary>
    private struct CDNData
    {
        public string key;
        public string url;
        public string name;
        public long size;
        public bool hasExpiration;
        public int expiration;
    }

    private const string c_manifestPath = "BundlesManifest.xml";
    /// <summary>
    /// Static and nullable, so PlayerPrefs is read once per run and the value is shared by every
    /// instance.
    /// </summary>
    private static int? m_downloadCount;


    private enum States
    {
        init,
        loadingManifest,
        idle
    }



    private Dictionary<string, CDNData> c_cdns = new Dictionary<string, CDNData>();
    private States m_state = States.init;
    private WWW m_loader;
    private List<WWW> m_downloadList = new List<WWW>(10);
    private bool m_cachingEnabledAndAuthorized;



    [SerializeField] private ManifestDataSet m_manifest = new ManifestDataSet();

    /// <summary>
    /// Returns count of bundle download tries, kept in player prefs.
    /// In the web player it is appended to bundle URLs.
    /// </summary>
    public static int TryCount
    {
        get {
            if (m_downloadCount == null)
            {
                m_downloadCount = PlayerPrefs.GetInt("DownloadTryCount",0);
            }

            DebugUtils.FatalAssert(m_downloadCount != null, "Can't get download count value");
            return m_downloadCount.Value;
        }

        // PlayerPrefs is written only when the value changes. Reading with TryCount++ returns the
        // old value and stores old plus one.
        set {
            if (m_downloadCount == null || m_downloadCount.Value != value)
            {
                m_downloadCount = value;
                PlayerPrefs.SetInt("DownloadTryCount", m_downloadCount.Value);
            }
        }
    }

    public bool CachingEnabled
    {
        get { return Caching.enabled; }
    }



    /// <summary>
    /// Gets version of assetBundle from manifesto.
    /// </summary>
    /// <remarks>
    /// Returns 0 when there is no version info on bundle, or when caching is not enabled and authorized.
    /// </remarks>
    /// <param name="path">ResourcePath</param>
    /// <returns>Version of bundle that was when manifesto was created.</returns>
    public int BundleVersion(string path)
    {
        BundleData result;
        // ReadManifesto stores keys in lowercase and the path is looked up as given here, so only
        // a lowercase path finds its version.
        if (m_cachingEnabledAndAuthorized && 
            m_manifest.BundlesData.TryGetValue(path, out result))
        {
            return result.Version;
        }

        return 0;
    }




    public static string BuildURL(string path)
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("Application.streamingAssetsPath::" + Application.streamingAssetsPath);
        }

        if (path.StartsWith("file://") == false && path.StartsWith("http://") == false && path.StartsWith("https://") == false
            && path.Length > 0)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                path = Application.dataPath + "/Raw/" + path;
            }
            else if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
            {
                path = Application.dataPath + "/StreamingAssets_Editor/" + path;
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                path = System.IO.Path.Combine(Application.streamingAssetsPath, path);
                if (Debug.isDebugBuild)
                {
                    Debug.Log("1111ANDTMP::" + path);
                }
            }
            else
            {
                path = Application.streamingAssetsPath + "/" + path;
            }


            if (!Application.isWebPlayer && Application.platform != RuntimePlatform.Android)
            {
                path = "file://" + path;
            }
        }
        return path;
    }

    public bool isReady
    {
        get
        {
            // Caching must be ready unless it is disabled, and the manifest stage must be
            // finished, whether it succeeded or failed.
            return 
                (Caching.ready || !Caching.enabled) &&
                m_state == States.idle;
        }
    }

    /// <summary>
    /// Disposes the bundle's WWW and clears it, so the next RequestBundleDownload starts a new
    /// download. Unknown paths are ignored.
    /// </summary>
    public void ClearBundleDownload(string path)
    {
        BundleData bundleData = null;
        if (m_manifest.BundlesData.TryGetValue(path.ToLower(), out bundleData))
        {
            var urlReferences = bundleData.BundleUrlContent;
            if (urlReferences.BundleWWW != null)
            {
                m_downloadList.Remove(urlReferences.BundleWWW);
                urlReferences.BundleWWW.Dispose();
                urlReferences.BundleWWW = null;
            }
        }
    }

    public BundleUrlContent RequestBundleDownload(string path)
    {
        BundleUrlContent urlReferences = null;
        BundleData bundleData = null;
        if (m_manifest.BundlesData.TryGetValue(path.ToLower(), out bundleData))
        {
            urlReferences = bundleData.BundleUrlContent;
        }

        // A bundle missing from the manifest gets a container that is not stored, so
        // ClearBundleDownload cannot find it later.
        if (urlReferences == null)
        {
            DebugUtils.LogWarn("Unknown bundle download requested. Cancel download will not be possible on that bundle!");
            urlReferences = new BundleUrlContent();
        }


        // If a download already exists for a known bundle, the same container is returned without
        // starting another.
        if (urlReferences.BundleWWW == null)
        {
            string assetPath = BuildURL(path);

            if (Application.isWebPlayer)
            {
                // Example: with a stored count of 3 the URL gets "?tc=3" and the stored count
                // becomes 4.
                assetPath = string.Format("{0}?tc={1}", assetPath, TryCount++);
            }

            // Version 0 is used when the bundle has no manifest entry or its version is not
            // positive.
            if (bundleData != null && bundleData.Version > 0)
            {
                urlReferences.BundleWWW = WWW.LoadFromCacheOrDownload(assetPath, bundleData.Version);
                Debug.Log(string.Format("Start bundle download (cached): '{0}':{1}", assetPath, bundleData.Version));
            }
            else
            {
                urlReferences.BundleWWW = WWW.LoadFromCacheOrDownload(assetPath, 0);
                Debug.Log(string.Format("Start bundle download (ommit cache): '{0}'", assetPath));
            }


            m_downloadList.Add(urlReferences.BundleWWW);
        }
        return (urlReferences);
    }



    public int m_loadingRequests;


    private void Update()
    {
        // Public so the current BundleCache request count shows in the inspector.
        m_loadingRequests = BundleCache.RequestsToHandle;
        switch (m_state)
        {
            case States.init:
                if (Caching.enabled)
                {
                    // Stops at the first CDN entry that authorizes. If none does,
                    // m_cachingEnabledAndAuthorized stays false and BundleVersion returns 0.
                    foreach (var pair in c_cdns)
                    {
                        bool cacheAuthorized = false;
                        // try to authorize to cache service
                        if (pair.Value.hasExpiration) // CDNData.hasExpiration == true
                        {
                            cacheAuthorized = Caching.Authorize(
                                pair.Value.name,
                                pair.Key,
                                pair.Value.size,
                                pair.Value.expiration,
                                pair.Value.key);
                        }
                        else
                        {
                            cacheAuthorized = Caching.Authorize(
                                pair.Value.name,
                                pair.Key,
                                pair.Value.size,
                                pair.Value.key);
                        }

                        if (cacheAuthorized == false)
                        {
                            Debug.LogWarning(string.Format("Cannot authorize to cache service. Key for:'{0}' on '{1}'", pair.Key, Application.absoluteURL));
                        }
                        else
                        {
                            m_cachingEnabledAndAuthorized = true;
                            Debug.LogWarning(string.Format("Authorization succesful for:'{0}' on '{1}'", pair.Key, Application.absoluteURL));
                            break;
                        }
                    }
                }

                // The manifest is fetched whether or not caching was authorized.
                m_loader = new WWW(BuildURL(c_manifestPath));
                m_state = States.loadingManifest;
                break;

            case States.loadingManifest:
                {
                    if (m_loader != null)
                    {
                        if (m_loader.isDone)
                        {
                            if (m_loader.error == null)
                            {
                                try
                                {
                                    ReadManifesto(m_loader.text);
                                }
                                catch (Exception e)
                                {
                                    DebugUtils.LogError("Manifest reading error!!! {0}", e.Message);
                                }
                            }
                            else
                            {
                                DebugUtils.LogError("Manifest loading error!!! {0}", m_loader.error);
                            }
                            m_state = States.idle;
                        }
                    }
                    else
                    {
                        DebugUtils.LogWarn("Not loading manifest!");
                        m_state = States.idle;
                    }
                }
                break;
        }

        // Finished or failed downloads are dropped from tracking each frame, in every state.
        m_downloadList.RemoveAll(Downloaded);

    }

    static bool Downloaded(WWW bundleEntry)
    {
        return (bundleEntry.isDone || (bundleEntry.error != null));
    }



    /// <summary>
    /// Replaces the whole manifest. Each bundle is indexed by lowercased path, and a duplicate path
    /// keeps the later entry. The list is then sorted by ascending size, which does not affect the
    /// dictionary.
    /// </summary>
    private void ReadManifesto(string xmlData)
    {
        if (xmlData != null && xmlData.Length > 0)
        {
            StringReader stringReader = new StringReader(xmlData);
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(ManifestDataSet));
            m_manifest = xmlSerializer.Deserialize(stringReader) as ManifestDataSet;
            stringReader.Close();

            foreach (BundleData bd in m_manifest.BundlesToLoad)
            {
                bd.BundleUrlContent = new BundleUrlContent();
                m_manifest.BundlesData[bd.Path.ToLower()] = bd;
            }

            m_manifest.BundlesToLoad.Sort(
                (x, y) => x.Size.CompareTo(y.Size));
        }
    }

    /// <summary>
    /// BundleVersion already returns 0 without authorization, so a nonzero version implies
    /// authorization here.
    /// </summary>
    internal bool IsCached(string Path)
    {
        int version = BundleVersion(Path);
        if (version != 0 && m_cachingEnabledAndAuthorized)
        {
            return Caching.IsVersionCached(BuildURL(Path), version);
        }
        return false;
    }

    /// <summary>
    /// Looked up with the path as given, so a path that is not lowercase returns 0 like a missing
    /// one.
    /// </summary>
    internal int GetSize(string path)
    {
        BundleData result;
        if (m_manifest.BundlesData.TryGetValue(path, out result))
        {
            return result.Size;
        }

        return 0;
    }
}
