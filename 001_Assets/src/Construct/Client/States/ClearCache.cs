/*
 * Empties Unity's asset cache when the build's change-list differs from the one stored in
 * PlayerPrefs, then stores the new value.
 */
using UnityEngine;

public class ClearCache : HSMStateBehaviour
{
    private const string c_cachePlayerPrefsKey = "CacheVersion";

    public ClearCache()
    {
    }

    private void StateEnter()
    {
        string previousCacheVersion = PlayerPrefs.GetString(c_cachePlayerPrefsKey, null);
        string cc = VersionCL.GetChangeListFromResource();
        bool cleanCache = false;

        // A change-list starting with "local" cleans on every entry and is never stored, so it
        // goes on cleaning each time.
        if (cc.StartsWith("local") || previousCacheVersion == null || cc != previousCacheVersion)
        {
            cleanCache = true;
            Caching.CleanCache();
        }

        if (cleanCache && !cc.StartsWith("local"))
        {
            PlayerPrefs.SetString(c_cachePlayerPrefsKey, cc);
        }

        StateRequestExit(0);
    }
}
