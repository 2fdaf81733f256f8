using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Monobehavior class for a controller to load in all the static data bundles at startup
/// </summary>
public class StaticDataLoader : MonoBehaviour
{
    //--------------------
    // Constants
    //--------------------
    private const string c_staticDataLoaderName = "StaticDataLoader";

    //--------------------
    // Inner Types
    //--------------------

    /// <summary>
    /// Tells the loader the context in which to start loading bundles
    /// </summary>
    public enum LoadingContext
    {
        /// <summary>
        /// The default loading context - used during handshake and boot
        /// </summary>
        InitialLoad,

        /// <summary>
        /// An additional loading context used to load important assets for the player
        /// </summary>
        MinimalLoad,

        /// <summary>
        /// The loading context used when loading game assets
        /// </summary>
        GameAssets,

        /// <summary>
        /// The loading context used when loading all required assets for licensed cars
        /// </summary>
        LicensedCars
    }

    /// <summary>
    /// Simple class to allow us to assign different bundle loaders to different loading contexts
    /// </summary>
    [System.Serializable]
    private class BundleLoadDescriptor
    {
        public BundleLoader m_bundleLoader = null;
        public bool m_loadInEditor = true;
        /// <summary>
        /// A descriptor listed under several contexts is loaded and counted in each of them.
        /// </summary>
        public List<LoadingContext> m_contexts = new List<LoadingContext>(); //A list of contexts that this bundle should be loaded in
    }

    //--------------------
    // Member Variables
    //--------------------

    //List of bundles to load on start
    [SerializeField]
    private List<BundleLoadDescriptor> m_bundles = new List<BundleLoadDescriptor>();

    //Determines if we start loading the bundles programatically on awake
    [SerializeField]
    private bool m_loadOnStart = false;

    //Variable to track what to load when
    private LoadingContext m_loadingContext = LoadingContext.InitialLoad;

    //The static instance of the singleton
    private static StaticDataLoader m_instance = null;

    //--------------------
    // Accessors
    //--------------------
    public static StaticDataLoader Instance
    {
        get
        {
            //Try to find the object in the scene
            if (m_instance == null)
            {
                // The lookup is by GameObject name, so the loader object must be named exactly as
                // the constant. The result is cached after the first find.
                GameObject instanceObject = GameObject.Find(c_staticDataLoaderName);
                if (instanceObject != null)
                {
                    m_instance = instanceObject.GetComponent<StaticDataLoader>();
                }
            }

            //Assert if we fail to find it
            DebugUtils.Assert(m_instance != null, "Can't find Static Data Loader in Scene");
            // After the assert, this still returns null when no such object exists.
            return m_instance;
        }
    }

    //A property to return the list of loaders
    public List<BundleLoader> Bundles
    {
        get
        {
            // Builds a new list on every call, in the order of m_bundles.
            return m_bundles.ConvertAll<BundleLoader>(x => x.m_bundleLoader);
        }
    }

    //Keeps track of whether or not we have shown the loading screen
    public bool LoadingScreenShown
    {
        get;
        set;
    }

    //Determines what stage of loading to be performed
    public LoadingContext LoadContext
    {
        get { return m_loadingContext; }
        set { m_loadingContext = value; }
    }

    //--------------------
    // Methods
    //--------------------

    /// <summary>
    /// Mono messaging function, called on start up
    /// </summary>
    void Awake()
    {
        //Set the initial states
        LoadingScreenShown = false;

        //Only load if we want to on awake
        if(m_loadOnStart)
        {
            // This goes through Instance, so loading starts on the object found by name, which
            // need not be this one.
            Instance.InitiateLoading();
        }
    }

    /// <summary>
    /// A property to check the overall progress for
    /// loading bundles for the provided loading context
    /// </summary>
    public float LoadingProgress
    {
        get
        {
            //Calculate the loading progress based on the current context
            float finalProgress = 0.0f;
            float totalSize = 0.0f;

            //Only need to return anything if some bundles
            //have been loaded for the current context
            if (m_bundles.Count > 0)
            {
                //Loop through all bundles that are relevant for the current context
                foreach (BundleLoadDescriptor loadDescriptor in m_bundles)
                {
                    //Make sure this is a relevant bundle
                    if (loadDescriptor.m_contexts.Contains(m_loadingContext))
                    {
                        //Add the progress proportional to the size to the total
                        finalProgress += loadDescriptor.m_bundleLoader.Bundle.Progress *
                                         loadDescriptor.m_bundleLoader.Bundle.Size;

                        //Add the size to the total
                        totalSize += loadDescriptor.m_bundleLoader.Bundle.Size;
                    }
                }

                //Divide the final progress by the size of all the bundles
                if (totalSize > 0.0f)
                {
                    finalProgress = finalProgress / totalSize;
                }
            }

            return finalProgress;
        }
    }

    /// <summary>
    /// A property to get the current loading stage
    /// </summary>
    public string CurrentLoadingStage
    {
        get
        {
            string currentBundle = null;

            //Find the current bundle we are loading
            var bundlePredicate = new System.Predicate<BundleLoadDescriptor>(
                bp => bp.m_contexts.Contains( m_loadingContext ) &&
                      bp.m_bundleLoader.Bundle.DownloadState != BundleCache.DownloaderStates.Idle &&
                      bp.m_bundleLoader.Bundle.DownloadState != BundleCache.DownloaderStates.Done
            );

            //Return it
            BundleLoadDescriptor currentBundlLoader = m_bundles.Find( bundlePredicate );
            if( currentBundlLoader != null && currentBundlLoader.m_bundleLoader != null )
            {
                // The loader's object name is what gets reported.
                currentBundle = currentBundlLoader.m_bundleLoader.name;
            }
            return currentBundle;
        }
    }

    /// <summary>
    /// A property that lets us know if all the bundles for the provided loading context have been loaded or not
    /// </summary>
    public bool Loaded
    {
        get
        {
            //Only return true if we have nothing that is set to load but not loaded
            var bundlePredicate = new System.Predicate<BundleLoadDescriptor>(
                bp => bp.m_contexts.Contains( m_loadingContext ) &&
                     !bp.m_bundleLoader.BundleLoaded );

            // An empty list, or a context with no bundles, counts as loaded.
            return !m_bundles.Exists(bundlePredicate);
        }
    }

    /// <summary>
    /// A property that checks if any error occured while loading
    /// </summary>
    public bool ErrorHasOccurred
    {
        get
        {
            //Return true if any bundle for the current context has an error
            return m_bundles.Exists(bp => bp.m_contexts.Contains(m_loadingContext) && bp.m_bundleLoader.Bundle.Error != null);
        }
    }

    /// <summary>
    /// A property that lets us know if all the bundles loaded, completed succesfully (no errors)
    /// </summary>
    public bool AllCompleted
    {
        get
        {
            //Only return true if we have nothing that is set to load but not loaded
            return !m_bundles.Exists( bp => 
                bp.m_contexts.Contains( m_loadingContext ) &&
                bp.m_bundleLoader.Bundle.Error == null &&
                !bp.m_bundleLoader.BundleLoaded );

        }
    }

    /// <summary>
    /// A method to initiate loading of all bundles for the current context
    /// </summary>
    public void InitiateLoading()
    {
        //Look for all bundles that should be loaded in the current context
        foreach (BundleLoadDescriptor loadDescriptor in m_bundles)
        {
            //Load this bundle if it's relevant
            if (loadDescriptor.m_contexts.Contains(m_loadingContext))
            {
                // Only the current context is started. After LoadContext changes, this must be
                // called again.
                loadDescriptor.m_bundleLoader.Load();
            }
        }
    }

    /// <summary>
    /// A method to get the loaded bundle at the specified path
    /// 
    /// Note: this method searches for the bundle that's loaded - not queued
    /// </summary>
    /// <returns>The bundle.</returns>
    /// <param name="path">Path.</param>
    public IAssetBundle GetBundle( string path )
    {
        //Try to find the right bundle that's loaded
        foreach( BundleLoadDescriptor bp in m_bundles )
        {
            // Only loaded bundles match, the path is compared without regard to case, and the
            // first match in list order wins.
            if( bp.m_bundleLoader.BundleLoaded &&
                bp.m_bundleLoader.BundleData.Path.Equals( path, System.StringComparison.OrdinalIgnoreCase ) )
            {
                return bp.m_bundleLoader;
            }
        }

        //Failed to find it
        return null;
    }
}
