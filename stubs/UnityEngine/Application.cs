// Stand-in for Unity's Application: levels are the scenes that the host registered; Quit asks the host to stop.
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        internal static int s_loadedLevel = -1;
        internal static string s_loadedLevelName = string.Empty;

        public static void LoadLevel(string name)
        {
            Host.RequestLevel(name, null);
        }

        public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
        {
            AsyncOperation operation = new AsyncOperation();
            Host.RequestLevel(levelName, operation);
            return operation;
        }

        public static int loadedLevel
        {
            get { return s_loadedLevel; }
        }

        public static string loadedLevelName
        {
            get { return s_loadedLevelName; }
        }

        public static bool CanStreamedLevelBeLoaded(string levelName)
        {
            return Host.HasScene(levelName);
        }

        public static void Quit()
        {
            Host.QuitRequested = true;
        }

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        public static bool isWebPlayer
        {
            get { return false; }
        }

        public static string absoluteURL
        {
            get { return string.Empty; }
        }

        public static string dataPath
        {
            get { return Path.GetDirectoryName(Host.ResourcesPath); }
        }

        // a URL, as on Android (there "jar:file://...!/assets"): <binary dir>/StreamingAssets
        public static string streamingAssetsPath
        {
            get { return "file://" + Path.Combine(dataPath, "StreamingAssets"); }
        }

        public static string persistentDataPath
        {
            get { return Host.PersistentDataPath; }
        }

        public static NetworkReachability internetReachability
        {
            get { return Host.WebTarget("http://localhost/") != null ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }

        public static SystemLanguage systemLanguage
        {
            get { return SystemLanguage.English; }
        }

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL " + url);
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }
}
