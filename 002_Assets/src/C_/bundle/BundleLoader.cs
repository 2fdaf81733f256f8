/*
 * Requests its description's bundle from BundleCache and waits in a coroutine until the bundle is
 * ready or has failed. It optionally loads all assets, then sets BundleLoaded. The IAssetBundle
 * methods return null until BundleLoaded is true. Unload unloads the AssetBundle with false, so
 * already created instances survive.
 */
using UnityEngine;
using System.Collections;
using System;

public class BundleLoader : MonoBehaviour, IAssetBundle
{
	[UnityEngine.SerializeField]
	BundleDescription m_bundleData;

	IBundleReference m_bundle;

	public BundleDescription BundleData
	{
		get { return m_bundleData;}
		set { m_bundleData = value; }
	}

	public IBundleReference Bundle
	{
		get { return m_bundle; }
	}

    public bool BundleDownloaded { get 
				{
            if(Bundle != null)
            {
                return Bundle.IsReady;
            }
            return false;
        } 
    }

	public bool BundleLoaded { get; private set; }

    public void Load()
    {
        Load(true);
    }

    /// <summary>
    /// downloadOnly true skips LoadAll; the parameterless Load uses true.
    /// </summary>
    public void Load(bool downloadOnly)
    {
        StartCoroutine(ProcessLoad(downloadOnly));
    }

    public void Unload()
    {
        if (Bundle != null && Bundle.IsReady)
        {
            Bundle.Bundle.Unload(false);
            BundleLoaded = false;
        }
    }

    public void ReleaseBundle()
    {
        Unload();
        m_bundle = null;
    }

    protected void RequestBundle()
    {
		// Repeated loads reuse the existing reference rather than requesting again.
		if(m_bundle == null)
		{
			m_bundle = BundleCache.RequestBundle(BundleData.Path);
		}
    }

    IEnumerator ProcessLoad(bool downloadOnly)
    {
        RequestBundle();

		yield return StartCoroutine(Bundle.Wait());
		
		// If the download failed, BundleLoaded stays false and the asset methods keep returning
		// null.
		if (Bundle.IsReady)
		{
			if (!downloadOnly)
			{
				Bundle.Bundle.LoadAll();
			}
            BundleLoaded = true;

		}
	}

    #region IAssetBundle implimentation

    /// <summary>
    /// Returns null when not loaded, when the asset is absent, or when it is not a GameObject.
    /// </summary>
    GameObject IAssetBundle.Instantiate(string assetName)
    {
		GameObject item = null;

		if(BundleLoaded)
		{
			if(Bundle.Bundle.Contains(assetName))
			{
				UnityEngine.Object res = Bundle.Bundle.Load(assetName);
				
				if(res != null)
				{
					item = Instantiate(res) as GameObject;
				}
			}
		}
		return item;
	}
	
	UnityEngine.Object IAssetBundle.Load(string assetName)
	{
		UnityEngine.Object item = null;
		
		if(BundleLoaded)
		{
			if(Bundle.Bundle.Contains(assetName))
			{
				item = Bundle.Bundle.Load(assetName);
			}
		}
		return item;
	}
	
	UnityEngine.Object IAssetBundle.Load(string assetName, Type typeInfo)
	{
		UnityEngine.Object item = null;
		
		if(BundleLoaded)
		{
			if(Bundle.Bundle.Contains(assetName))
			{
				item = Bundle.Bundle.Load(assetName, typeInfo);
			}
		}
		return item;
	}
	
	UnityEngine.Object[] IAssetBundle.LoadAll()
	{
		UnityEngine.Object[] all = null;
		
		if(BundleLoaded)
		{
			all = Bundle.Bundle.LoadAll();
		}
		return all;
	}
	
	UnityEngine.Object[] IAssetBundle.LoadAll(Type typeInfo)
	{
		UnityEngine.Object[] all = null;
		
		if(BundleLoaded)
		{
			all = Bundle.Bundle.LoadAll(typeInfo);
		}
		return all;
	}
	#endregion
}
