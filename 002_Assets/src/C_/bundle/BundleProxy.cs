/*
 * Abstract base for components that hold an IBundleReference and create its content under a
 * transform. The shorter Instantiate overloads use this component's own transform as the root.
 * Unload destroys the children, then releases the reference through BundleCache and clears it.
 */
using UnityEngine;

public abstract class BundleProxy : MonoBehaviour
{
	public abstract void Load();
	public abstract void Instantiate(Transform newRoot, InstanceCreatedDelegate callback, params object[] parameters);

    public delegate void InstanceCreatedDelegate(GameObject instanceRoot, params object[] parameters);

    public virtual IBundleReference Bundle { get; set; }

    public bool BundleDownloaded
    {
        get
        {
            if (Bundle != null)
            {
                return Bundle.IsReady;
            }
            return false;
        }
    }

	public void Instantiate()
	{
		Instantiate(transform, null);
	}
	
	public void Instantiate(BundleProxy.InstanceCreatedDelegate callback, params object[] parameters)
	{
		Instantiate(transform, callback, parameters);
	}

	
	/// <summary>
	/// Destroys every child of this transform, including children not created through Instantiate.
	/// </summary>
	public void RemoveAllInstances()
	{
		foreach(Transform childTransform in transform)
		{
			Destroy(childTransform.gameObject);
		}
	}

	public virtual void Unload()
	{
		RemoveAllInstances();

        if (Bundle != null)
        {
            BundleCache.ReleaseBundle(Bundle);
            Bundle = null;
        }
	}
}
