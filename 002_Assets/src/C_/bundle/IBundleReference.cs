using System.Collections;
using UnityEngine;

// a reference to a bundle requested from BundleCache; release it with BundleCache.ReleaseBundle
public interface IBundleReference
{
    AssetBundle Bundle { get; }

    bool IsReady { get; }

    string Error { get; }

    float Progress { get; }

    int Size { get; }

    BundleCache.DownloaderStates DownloadState { get; }

    IEnumerator Wait();
}
