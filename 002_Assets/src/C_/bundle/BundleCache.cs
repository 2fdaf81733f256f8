/*
 * Keeps a reference-counted cache of AssetBundles keyed by path, and downloads missing bundles
 * through one BundleDownloader per path. RequestBundle hands out a BundleReference. On a cache hit
 * it fills the reference at once; otherwise it attaches the reference to the path's downloader.
 * BundleDownloaderComponent ticks the downloaders, five at a time. When a download finishes, the
 * bundle enters sm_cache, and every waiting reference receives it and adds one reference count.
 * ReleaseBundle lowers the count. At zero the entry leaves the cache, and the bundle is unloaded
 * from a short-lived GameObject on a later frame. Failures reach the references through Error and
 * ErrorCode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BundleCache : MonoBehaviour
{
    /// <summary>
    /// Handle given to callers. IsReady turns true once a bundle is assigned, and a non-null Error
    /// marks a failed download; Wait polls these two.
    /// </summary>
    private class BundleReference : IDisposable, IBundleReference
    {
        private string m_path;
        private AssetBundle m_bundle;
        private string m_error;
        private ErrorCode m_errorCode;


        public AssetBundle Bundle { get { return m_bundle; } set { m_bundle = value; } }

        public bool IsDownloaded { get; set; }

        public bool IsReady { get { return m_bundle != null; } }

        public string Path { get { return m_path; } set { m_path = value; } }

        public string Error { get { return m_error; } set { m_error = value; } }

        public ErrorCode ErrorCode { get { return m_errorCode; } }

        public void SetErrorCode(ErrorCode code)
        {
            m_errorCode = code;
        }

        public System.Collections.IEnumerator Wait()
        {
            // Polls every 0.1 s and stops on the first of ready or error.
            while (!IsReady && Error == null)
            {
                yield return new WaitForSeconds(0.1f);
            }
        }

        public void Dispose()
        {
            // A reference still holding a bundle when disposed is reported as a leak and released,
            // so the entry's count stays balanced.
            if (m_bundle != null)
            {
                DebugUtils.Assert("Bundle leak: {0}", m_path);
                BundleCache.ReleaseBundle(this);
            }
        }

        #region New methods
        public DownloaderStates DownloadState { get; set; }

        public float Progress { get; set; }

        /// <summary>
        /// The manifest is queried with the lowercased path, while sm_cache and sm_requests use the
        /// path as given.
        /// </summary>
        public bool IsCached { get { return BundleCache.ManifestKeeper.IsCached(Path.ToLower()); } }

        public int Size { get { return BundleCache.ManifestKeeper.GetSize(Path.ToLower()); } }

        #endregion
    }

    /// <summary>
    /// One per cached path; m_refCount counts the references that currently hold m_bundle.
    /// </summary>
    private class Entry
    {
        bool m_quitting = false;
        public string m_path;
        public AssetBundle m_bundle;
        public int m_refCount = 0;

        public Entry(AssetBundle bundle, string path)
        {
            m_bundle = bundle;
            m_path = path;
        }

        public int RefCount
        {
            get { return m_refCount; }
            set
            {
                // Only a real change runs the zero check. With two holders the count goes 2, 1, 0,
                // and the third step triggers release.
                if (m_refCount != value)
                {
                    m_refCount = value;
                    if (m_refCount == 0 && !m_quitting)
                    {
                        // The bundle is not unloaded in this setter. A releaser GameObject takes
                        // it, and the entry leaves sm_cache, so a later request for the same path
                        // starts a new download.
                        GameObject go = new GameObject("releaser: " + m_path);

                        BundleReleaseComponent releaser = go.AddComponent<BundleReleaseComponent>();

                        releaser.Releaser = new BundleRelease() { Bundle = m_bundle, Path = m_path };
                        m_bundle = null;

                        BundleCache.sm_cache.Remove(m_path);
                    }
                }
            }
        }
    }

    private class BundleRelease : IBundleRelease
    {
        #region IBundleRelease Members

        public string Path { get; set; }

        public AssetBundle Bundle { get; set; }

        /// <summary>
        /// Unloads the bundle without destroying objects already instantiated from it.
        /// </summary>
        public void Release()
        {
            if (Bundle != null)
            {
                Bundle.Unload(false);
                DebugUtils.LogWarn("Removing Bundle: '{0}'", Path);
                // Clearing Bundle makes a second Release call do nothing.
                Bundle = null;
            }
        }

        #endregion
    }

    public interface IBundleRelease
    {
        void Release();
    }

    /// <summary>
    /// Download state machine for one path. It lives in sm_requests while in flight, and the
    /// references in m_list receive its state, progress, and final bundle or error.
    /// </summary>
    private class BundleDownloader : IBundleDownloader
    {
        #region IBundleDownloader Members

        public string Path { get; set; }

        public string URL { get { return BundlesManifestKeeper.BuildURL(Path); } }

        public int Version { get { return BundleCache.ManifestKeeper.BundleVersion(Path.ToLower()); } }

        public int TryCount { get { return m_tryCount; } }

        /// <summary>
        /// At most three attempts; the 600 s limit applies per attempt, since the start time is
        /// reset each time a download is requested.
        /// </summary>
        const int c_tryCountMax = 3;
        const double c_downloadTimeout = 600.0;

        int m_tryCount = 0;
        DownloaderStates m_state = DownloaderStates.WaitForManifest;
        BundlesManifestKeeper.BundleUrlContent m_downloader;
        AssetBundleCreateRequest m_assetRequest;
        List<BundleReference> m_list = new List<BundleReference>();

        public void Add(BundleReference reference)
        {
            m_list.Add(reference);
        }

        public void Remove(BundleReference reference)
        {
            m_list.Remove(reference);
        }

        public DownloaderStates State
        {
            get
            {
                return m_state;
            }

            set
            {
                // Pushes the new state, with the current progress, to every waiting reference only
                // when the state actually changes.
                if (m_state != value)
                {
                    m_state = value;
                    ReportBundleDownloadStateChange(m_state, Progress);
                }
            }
        }

        /// <summary>
        /// Starts at -1, so the first assignment of 0 counts as a change and is reported.
        /// </summary>
        float m_recentProgress = -1;

        float Progress
        {
            get
            {
                return m_recentProgress;
            }

            set
            {
                if (value != m_recentProgress)
                {
                    m_recentProgress = value;
                    ReportBundleDownloadStateChange(State, m_recentProgress);
                }
            }
        }

        DateTime m_startTimestamp;

        AssetBundle m_bundle;

        /// <summary>
        /// Advances one step per call. It returns false only from Done, which tells
        /// BundleDownloaderComponent to drop this downloader.
        /// </summary>
        public bool Update()
        {
            switch (State)
            {
                case DownloaderStates.WaitForManifest:
                    // Stays here until the manifest keeper is ready. Each pass through this branch
                    // starts one attempt and counts it in m_tryCount.
                    if (ManifestKeeper.isReady)
                    {
                        Progress = 0.0f;

                        m_startTimestamp = DateTime.UtcNow;

                        m_downloader = m_manifestKeeper.RequestBundleDownload(Path);

                        ++m_tryCount;

                        State = DownloaderStates.WaitForDownloader;
                    }
                    break;

                case DownloaderStates.WaitForDownloader:

                    if (m_downloader != null && m_downloader.BundleWWW != null)
                        Progress = m_downloader.BundleWWW.progress;


                    bool bTimeIsUp = (DateTime.UtcNow - m_startTimestamp).TotalSeconds > c_downloadTimeout;

                    // Continues when the WWW has finished or the attempt has timed out. On timeout
                    // no bundle is taken, so the failure path below runs.
                    if ((m_downloader != null && m_downloader.BundleWWW != null && m_downloader.BundleWWW.isDone) || bTimeIsUp)
                    {
                        m_bundle = null;
                        m_assetRequest = null;

                        if (!bTimeIsUp && m_downloader.BundleWWW.error == null)
                        {
                            m_bundle = m_downloader.BundleWWW.assetBundle;
                        }

                        string sEncryptorError = null;
                        if (m_bundle != null)
                        {
                            // A downloaded bundle containing a GameObject with a Decryptor is
                            // treated as a wrapper. Its main TextAsset is decrypted and the real
                            // bundle is built from the bytes asynchronously. Without a Decryptor,
                            // the downloaded bundle is finalized directly.
                            GameObject go = m_bundle.Load("ByndleDescraptor", typeof(GameObject)) as GameObject;

                            Decryptor decrypt = null;
                            if (go != null)
                            {
                                decrypt = go.GetComponent<Decryptor>();
                            }

                            if (decrypt != null)
                            {
                                byte[] source = (m_bundle.mainAsset as TextAsset).bytes;

                                byte[] destination = EncryptionHelper.DecryptData(decrypt.Size, source);

                                source = null;

                                // The wrapper and its loaded objects are unloaded once the
                                // encrypted bytes have been read out.
                                m_bundle.Unload(true);

                                if (destination != null)
                                {
                                    m_assetRequest = AssetBundle.CreateFromMemory(destination);
                                    State = DownloaderStates.WaitForBundleToLoad;
                                    Progress = 0.0f;
                                }
                                else
                                {
                                    sEncryptorError = "Decryption failed - check for asserts!";
                                    m_bundle = null;
                                }
                                decrypt = null;
                            }
                            else
                            {
                                State = DownloaderStates.FinalizeDwonload;
                            }
                        }


                        //Check for errors, timeouts, re-tries
                        if (m_bundle == null)
                        {
                            // Final failure comes on a timeout or on the third failed attempt. The
                            // reason is chosen in order: timeout, WWW error, decryption failure,
                            // then a generic download failure.
                            if (m_tryCount >= c_tryCountMax || bTimeIsUp)
                            {
                                //Final bundle dowloading error
                                string s;
                                ErrorCode code = ErrorCode.OK;
                                if (bTimeIsUp)
                                {
                                    s = "Bundle download timeout!";
                                    code = ErrorCode.Timeout;
                                }
                                else if (m_downloader.BundleWWW.error != null)
                                {
                                    s = m_downloader.BundleWWW.error;
                                    code = ErrorCode.DownloadError;
                                }
                                else if (sEncryptorError != null)
                                {
                                    s = sEncryptorError;
                                    code = ErrorCode.DecryptionError;
                                }
                                else
                                {
                                    s = "Bundle Download failed, Posibly HTTP 404";
                                    code = ErrorCode.DownloadError;
                                }

                                Debug.LogError(string.Format("Downloading bundle failed: '{0}', Progress: {1}\nError: [{3}]:'{2}'", Path, m_downloader != null && m_downloader.BundleWWW != null ? m_downloader.BundleWWW.progress : 0.0f, s, code));

                                // Leaving sm_requests before reporting lets a later RequestBundle
                                // for this path create a new downloader.
                                RemoveRequest(Path);
                                ReportBundleDownloadError(s, code);
                                State = DownloaderStates.Done;
                            }
                            else
                            {
                                // Retry path: tries 1 and 2 end here, then the state returns to
                                // WaitForManifest, which requests the download again and counts
                                // try 2 or 3.
                                Debug.LogWarning(string.Format("Downloading bundle failed: '{0}' Retrying {2}\nError: '{1}'", Path, m_downloader.BundleWWW.error ?? "Bundle Download failed, Posibly HTTP 404", TryCount));

                                m_manifestKeeper.ClearBundleDownload(Path);
                                State = DownloaderStates.WaitForManifest;
                            }
                        }
                    }

                    break;

                case DownloaderStates.WaitForBundleToLoad:
                    if (m_assetRequest != null)
                        Progress = m_assetRequest.progress;

                    // The async creation started during decryption must finish before the bundle
                    // can be finalized.
                    if (m_assetRequest.isDone)
                    {
                        m_bundle = m_assetRequest.assetBundle;
                        State = DownloaderStates.FinalizeDwonload;
                    }

                    break;

                case DownloaderStates.FinalizeDwonload:

                    DebugUtils.FatalAssert(m_bundle != null, "asset bundle pointer must not be null");

                    DebugUtils.LogDebug("Bundle download succesful: '{0}'", Path);

                    // AddBundle also removes the path from sm_requests.
                    Entry entry = AddBundle(Path, m_bundle);

                    State = DownloaderStates.Done;

                    // Each waiting reference adds one count, so three waiting references leave
                    // RefCount at 3.
                    foreach (BundleReference b in m_list)
                    {
                        entry.RefCount++;
                        b.Bundle = entry.m_bundle;
                        b.IsDownloaded = true;
                    }

                    break;

                case DownloaderStates.Done:
                    // Clears the manifest's download entry for this path, then signals completion.
                    m_manifestKeeper.ClearBundleDownload(Path);
                    return false;
            }

            return true;
        }

        private void ReportBundleDownloadStateChange(DownloaderStates newState, float progress)
        {
            foreach (BundleReference b in m_list)
            {
                b.DownloadState = newState;
                b.Progress = progress;
            }
        }

        /// <summary>
        /// Failed references lose any bundle, so IsReady stays false, and they get the message and
        /// code.
        /// </summary>
        private void ReportBundleDownloadError(string error, ErrorCode code)
        {
            foreach (BundleReference b in m_list)
            {
                b.Bundle = null;
                b.Error = error;
                b.SetErrorCode(code);
            }
        }

        #endregion
    }

    public enum DownloaderStates { WaitForManifest, WaitForDownloader, WaitForBundleToLoad, FinalizeDwonload, Done, Idle };

    public enum ErrorCode { OK, DownloadError, Timeout, DecryptionError = 4 }

    public interface IBundleDownloader
    {
        int TryCount { get; }
        bool Update();
    }

    /// <summary>
    /// Loaded bundles by path. A path in sm_requests has a download queued or running instead.
    /// </summary>
    static Dictionary<string, Entry> sm_cache = new Dictionary<string, Entry>();
    static Dictionary<string, BundleDownloader> sm_requests = new Dictionary<string, BundleDownloader>();

    /// <summary>
    /// Returns null for an empty path. Otherwise it returns a new reference per call, filled
    /// immediately on a cache hit or attached to the path's single downloader.
    /// </summary>
    public static IBundleReference RequestBundle(string path)
    {
        BundleReference r = null;

        if (path.Length > 0)
        {
            r = new BundleReference() { Path = path };

            Entry entry = null;
            if (sm_cache.TryGetValue(path, out entry))
            {
                ++entry.RefCount;
                r.Bundle = entry.m_bundle;
            }
            else
            {
                BundleDownloader d;
                if (!sm_requests.TryGetValue(path, out d))
                {
                    // Create downloader
                    d = new BundleDownloader() { Path = path };
                    sm_requests.Add(path, d);
                    BundlesDownloaderManager.AddLoader(d);
                }
                d.Add(r);
            }
        }

        return r;
    }

    /// <summary>
    /// A reference holding a bundle lowers its entry's count. One still waiting is detached from
    /// its downloader, so it will not be counted on success. Returns true only when a cache entry
    /// was found.
    /// </summary>
    public static bool ReleaseBundle(IBundleReference bundle)
    {
        Entry entry = null;

        BundleReference refRef = bundle as BundleReference;
        if (refRef != null)
        {
            if (refRef.Bundle != null)
            {
                if (sm_cache.TryGetValue(refRef.Path, out entry))
                {
                    --entry.RefCount;
                }
                refRef.Bundle = null;
            }
            else
            {
                BundleDownloader downloader;
                if (refRef.Path.Length > 0 && sm_requests.TryGetValue(refRef.Path, out downloader))
                {
                    downloader.Remove(refRef);
                }
            }
        }
        else
        {
            DebugUtils.Assert("Bad reference!!!");
        }

        return entry != null;
    }

    static BundleDownloaderComponent m_downloader;
    /// <summary>
    /// Finds the scene's BundleDownloaderComponent, or creates one on a new GameObject, and caches
    /// it.
    /// </summary>
    private static BundleDownloaderComponent BundlesDownloaderManager
    {
        get
        {
            if (m_downloader == null)
            {
                m_downloader = FindObjectOfType(typeof(BundleDownloaderComponent)) as BundleDownloaderComponent;
                if (m_downloader == null)
                {
                    GameObject go = new GameObject("BundleDownloaderComponent");
                    m_downloader = go.AddComponent<BundleDownloaderComponent>();
                }
            }
            return m_downloader;
        }
    }

    static BundlesManifestKeeper m_manifestKeeper;
    /// <summary>
    /// Same lookup-or-create for the manifest keeper; a null result after this is a fatal assert.
    /// </summary>
    public static BundlesManifestKeeper ManifestKeeper
    {
        get
        {
            if (m_manifestKeeper == null)
            {
                m_manifestKeeper = FindObjectOfType(typeof(BundlesManifestKeeper)) as BundlesManifestKeeper;

                if (m_manifestKeeper == null)
                {
                    GameObject go = new GameObject("BundlesManifestKeeper");
                    m_manifestKeeper = go.AddComponent<BundlesManifestKeeper>();
                }
            }

            DebugUtils.FatalAssert(m_manifestKeeper != null, "Can't get manifest keeper!");

            return m_manifestKeeper;
        }
    }

    /// <summary>
    /// Adds an entry only if the path is not cached yet, and always ends the path's pending
    /// request.
    /// </summary>
    private static Entry AddBundle(string path, AssetBundle bundle)
    {
        Entry entry = null;
        if (!sm_cache.ContainsKey(path))
        {
            entry = new Entry(bundle, path);
            sm_cache.Add(path, entry);
        }
        RemoveRequest(path);
        return entry;
    }

    private static void RemoveRequest(string path)
    {
        sm_requests.Remove(path);
    }

    /// <summary>
    /// Number of paths whose download is queued or running.
    /// </summary>
    public static int RequestsToHandle
    {
        get
        {
            return sm_requests.Count;
        }
    }
}

/// <summary>
/// Runs queued downloaders in FIFO order, at most five at once. It disables itself when nothing is
/// left, and AddLoader turns it back on.
/// </summary>
internal class BundleDownloaderComponent : MonoBehaviour
{
    const int c_numConcurrentDownloads = 5;

    Queue<BundleCache.IBundleDownloader> m_loaders = new Queue<BundleCache.IBundleDownloader>();
    List<BundleCache.IBundleDownloader> m_currentDownloaders = new List<BundleCache.IBundleDownloader>();
    List<BundleCache.IBundleDownloader> m_finishedDownloaders = new List<BundleCache.IBundleDownloader>();

    public void AddLoader(BundleCache.IBundleDownloader bundle)
    {
        m_loaders.Enqueue(bundle);
        enabled = true;
    }

    void Update()
    {
        while (m_currentDownloaders.Count < c_numConcurrentDownloads && m_loaders.Count > 0)
        {
            m_currentDownloaders.Add(m_loaders.Dequeue());
        }

        for (int i = 0; i < m_currentDownloaders.Count; ++i)
        {
            if (!m_currentDownloaders[i].Update())
            {
                m_finishedDownloaders.Add(m_currentDownloaders[i]);
            }
        }

        // Finished downloaders are removed after the loop, so the loop's indices stay valid.
        m_currentDownloaders.RemoveAll(dl => m_finishedDownloaders.Contains(dl));
        m_finishedDownloaders.Clear();

        if (m_currentDownloaders.Count == 0 && m_loaders.Count == 0)
        {
            enabled = false;
        }
    }
}

/// <summary>
/// Start destroys this GameObject and OnDestroy performs the release, so the unload happens on a
/// later frame than the count reaching zero.
/// </summary>
internal class BundleReleaseComponent : MonoBehaviour
{
    public BundleCache.IBundleRelease Releaser { get; set; }

    void Start()
    {
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        Releaser.Release();
    }
}
