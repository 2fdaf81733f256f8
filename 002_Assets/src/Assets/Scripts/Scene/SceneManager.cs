/*
 * A single persistent component that loads requested scenes one at a time. Each load may go
 * through an asset bundle and is additive. RequestScene queues a request and wakes the object.
 * Update then runs a state machine: idle takes the next request, initBundleDownload decides
 * whether a bundle is needed, and loadLevel starts the load. waitForLoadLevel moves the objects
 * listed by the scene's F1SceneIndex under a root, and done fires the callback. The `goto case`
 * jumps let several states run in one frame. When the queue is empty the object disables and
 * deactivates itself until the next request.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.IO;

public class SceneManager : MonoBehaviour
{
    private static SceneManager sm_instance = null;
    /// <summary>
    /// Created on first access as a hidden object that survives scene loads. Its Awake runs during
    /// creation, registers it and deactivates it.
    /// </summary>
    public static SceneManager Instance
    {
        get
        {
            if (sm_instance == null)
            {
                GameObject newManager = new GameObject("Scene Manager", typeof(SceneManager));
                newManager.hideFlags |= HideFlags.HideAndDontSave;
                GameObject.DontDestroyOnLoad(newManager);
                sm_instance = newManager.GetComponent<SceneManager>();
            }
            DebugUtils.FatalAssert(sm_instance != null, "Cant create SceneManager Instance");
            return sm_instance;
        }
    }

    /// <summary>
    /// If a request is already in progress, the object is still active, and idle picks this one up
    /// on the frame after the current one finishes. Otherwise it reactivates so Update runs.
    /// </summary>
    public void RequestScene(SceneLoadRequest request)
    {
        m_requests.Enqueue(request);

        if (m_currentRequest == null)
        {
            gameObject.SetActive(true);
            enabled = true;
        }

    }



    /// <summary>
    /// Returns 0 during bundle download and between requests, because m_loader is reset to null
    /// when a request is dequeued.
    /// </summary>
    public float CurrentLevelProgress
    {
        get
        {
            if (m_loader != null)
            {
                return m_loader.progress;
            }
            else return 0f;
        }
    }

    /// <summary>
    /// Not cleared after a request completes, so it keeps the last processed scene name.
    /// </summary>
    public string CurentlyProcessedLevel
    {
        get
        {
            return m_sceneName;
        }
    }

    /// <summary>
    /// A second manager destroys itself. The first one destroys every F1SceneIndex already present,
    /// so the check in waitForLoadLevel finds only the index of the scene that was just loaded.
    /// </summary>
    private void Awake()
    {
        if (sm_instance != null && sm_instance != this)
        {
            DebugUtils.Assert(base.name + ": Other scene manager exists in scene - committing suicide", true);
            UnityEngine.Object.Destroy(gameObject);
        }
        else
        {
            sm_instance = this;
            var indexes = FindObjectsOfType(typeof(F1SceneIndex));

            foreach (var indexed in indexes)
            {
                indexed.hideFlags = HideFlags.None;
                Destroy(((F1SceneIndex)indexed).gameObject);
            }

            // Stays asleep until RequestScene wakes it.
            enabled = false;
            gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Carries one load. Description gives the scene name and bundle path. SceneRoot is created by
    /// the manager if left null. BundleReference is filled only when a bundle is requested. OnError
    /// is followed by OnLoaded on failure.
    /// </summary>
    [Serializable]
    public class SceneLoadRequest
    {
        public delegate void LoadedDelegate(SceneLoadRequest request);
        public delegate void SceneLoadingErrorDelegate(SceneLoadRequest request, string error);

        [SerializeField]
        private SceneDescription m_description;
        [SerializeField]
        private Transform m_sceneRoot;

        public IBundleReference BundleReference { get; set; }

        public SceneDescription Description
        {
            get { return m_description; }
            set { m_description = value; }
        }

        public Transform SceneRoot
        {
            get { return m_sceneRoot; }
            set { m_sceneRoot = value; }
        }

        public LoadedDelegate OnLoaded { get; set; }

        public SceneLoadingErrorDelegate OnError { get; set; }
    }



    /// <summary>
    /// Each state stores itself in m_processingState on entry, so when a case breaks, the next
    /// frame resumes there.
    /// </summary>
    enum States
    {
        initBundleDownload,
        waitForBundleDownload,
        loadLevel,
        waitForLoadLevel,
        done,
        idle
    }



    private States m_processingState = States.idle;

    private SceneLoadRequest m_currentRequest;
    private string m_sceneName;
    private IBundleReference m_bundleEntry;


    private AsyncOperation m_loader;

    private Queue<SceneLoadRequest> m_requests = new Queue<SceneLoadRequest>();
    /// <summary>
    /// Paths already requested from BundleCache. Once a path is listed here, later requests for it
    /// always go through BundleCache, even if the scene is available without it.
    /// </summary>
    private HashSet<string> m_downloadedBundles = new HashSet<string>();


    private void Update()
    {

        switch (m_processingState)
        {
            case States.initBundleDownload:
                {
                    m_processingState = States.initBundleDownload;

                    // An empty scene name skips straight to done, so OnLoaded runs with no root
                    // created.
                    if (m_sceneName.Length > 0)
                    {
                        string path = m_currentRequest.Description.Path;
                        if (path.Length > 0)
                        {
                            // The bundle is fetched if this path was fetched before or if the
                            // scene cannot be loaded yet. If the scene is already loadable and the
                            // path is new, the bundle step is skipped.
                            if (m_downloadedBundles.Contains(path) || Application.CanStreamedLevelBeLoaded(m_sceneName) == false)
                            {
                                m_bundleEntry = BundleCache.RequestBundle(path);
                                m_currentRequest.BundleReference = m_bundleEntry;
                                m_downloadedBundles.Add(path);
                                goto case States.waitForBundleDownload;
                            }
                            else
                            {
                                goto case States.loadLevel;
                            }
                        }
                        else
                        {
                            if (Application.CanStreamedLevelBeLoaded(m_sceneName))
                            {
                                goto case States.loadLevel;
                            }
                            else
                            {
                                // No state change happens here, so this check repeats on later
                                // frames.
                                DebugUtils.FatalAssert("Level {0} cannot be loaded - no path, and not available for loading!", m_sceneName);
                            }
                        }
                    }
                    else goto case States.done;

                }
                break;
            case States.waitForBundleDownload:
                {
                    m_processingState = States.waitForBundleDownload;

                    // An error and a ready bundle both lead to loadLevel. There,
                    // CanStreamedLevelBeLoaded decides the outcome, and the download error becomes
                    // part of the error message.
                    if (m_bundleEntry.Error != null)
                    {
                        goto case States.loadLevel;
                    }
                    else if (m_bundleEntry.IsReady)
                    {
                        goto case States.loadLevel;
                    }
                }
                break;

            case States.loadLevel:
                {
                    m_processingState = States.loadLevel;

                    if (Application.CanStreamedLevelBeLoaded(m_sceneName))
                    {
                        // The root is created at the origin only when the caller supplied none.
                        // Loaded objects are reparented under it later.
                        if (m_currentRequest.SceneRoot == null)
                        {
                            GameObject GOLoader = new GameObject(m_currentRequest.Description.SceneName + " Root");
                            GOLoader.transform.localPosition = Vector3.zero;
                            GOLoader.transform.localRotation = Quaternion.identity;
                            m_currentRequest.SceneRoot = GOLoader.transform;
                        }
                        m_loader = Application.LoadLevelAdditiveAsync(m_sceneName);
                        goto case States.waitForLoadLevel;
                    }
                    else
                    {
                        string error = string.Format("Cannot load requested level.'{0}'\nDownload Error: '{1}'", m_sceneName, m_bundleEntry.Error);
                        Debug.LogError(error);
                        // done runs after this, so OnLoaded is also invoked for a failed request,
                        // with no loaded content.
                        if (m_currentRequest.OnError != null)
                        {
                            m_currentRequest.OnError(m_currentRequest, error);
                        }
                        goto case States.done;
                    }
                }

            case States.waitForLoadLevel:
                {
                    m_processingState = States.waitForLoadLevel;

                    if (m_loader.isDone)
                    {
                        UnityEngine.Object[] foundIndexes = GameObject.FindObjectsOfType(typeof(F1SceneIndex));
                        // Exactly one index must exist. Awake removed any that were present
                        // before, and the previous load's index was destroyed below.
                        DebugUtils.FatalAssert(foundIndexes.Length == 1, "Loaded scene '{0}' has {1} indexes.", m_sceneName, foundIndexes.Length);
                        F1SceneIndex sceneIndex = foundIndexes[0] as F1SceneIndex;

                        foreach (var transform in sceneIndex.Index)
                        {
                            if (transform != null)
                            {
                                transform.parent = m_currentRequest.SceneRoot;
                            }
                        }

                        sceneIndex.hideFlags = HideFlags.None;
                        Destroy(sceneIndex.gameObject);
                        goto case States.done;
                    }
                }
                break;

            case States.done:
                {
                    m_processingState = States.done;
                    if (m_currentRequest.OnLoaded != null)
                    {
                        m_currentRequest.OnLoaded(m_currentRequest);
                    }
                    // State becomes idle here but the idle case is not entered, so the next queued
                    // request starts on the following frame.
                    m_currentRequest = null;
                    m_processingState = States.idle;
                }
                break;

            case States.idle:
                {
                    m_processingState = States.idle;
                    // Per-request fields are reset, so progress and bundle state from the previous
                    // request do not carry over.
                    if (m_requests.Count > 0 && m_currentRequest == null)
                    {
                        m_currentRequest = m_requests.Dequeue();
                        m_sceneName = m_currentRequest.Description.SceneName;
                        m_bundleEntry = null;
                        m_loader = null;
                        goto case States.initBundleDownload;
                    }
                    else
                    {
                        enabled = false;
                        gameObject.SetActive(false);
                    }
                }
                break;
        }

    }
}
