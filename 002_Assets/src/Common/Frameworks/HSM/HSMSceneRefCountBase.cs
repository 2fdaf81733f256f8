/*
 * Counts how many owning states use one scene loaded through the BundleProxy on the same object.
 * The first Load starts a single instantiation and parks each caller's delegate until OnLoaded;
 * later Loads are answered at once through OnLoadedInstant. Subclasses decide whether callers get
 * copies or the same instance.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class HSMSceneRefCountBase : MonoBehaviour
{
	//NOTE: Keep in mind we don't recount states, it's one per HSM state anyway.
	
	protected BundleProxy m_proxy = null;
	
	protected int m_refCount = 0;
	
	protected bool m_isLoading = false;
	
	protected GameObject m_loadedInstance = null;
	
	protected Dictionary<HSMState, BundleProxy.InstanceCreatedDelegate> m_loadedDelegates = new Dictionary<HSMState, BundleProxy.InstanceCreatedDelegate>();
	
	public void Load(HSMState owningState, BundleProxy.InstanceCreatedDelegate notifyDelegate)
	{

		m_refCount++;
		
		if (m_isLoading || m_refCount == 1)
		{
			// One pending delegate per owning state; Dictionary.Add throws if a state loads twice
			// before the scene arrives.
			m_loadedDelegates.Add(owningState, notifyDelegate);
			
			if (!m_isLoading && m_refCount == 1)
			{
				m_isLoading = true;
			
				m_proxy.Instantiate(OnLoaded);
			}
		}
		else
		{
			OnLoadedInstant(notifyDelegate);
		}
	}
	
	public void Unload(HSMState owningState)
	{
		m_refCount--;
		
		if (m_loadedDelegates.ContainsKey(owningState))
		{
			m_loadedDelegates.Remove(owningState);
		}
		
		// While loading, destruction waits for OnLoaded, which checks the count again. Example:
		// Load then Unload before the proxy calls back leaves count 0 and loading true; OnLoaded
		// then destroys the instance.
		if (m_refCount == 0 && !m_isLoading)
		{
			DestroyLoadedInstance();
		}
	}
	
	protected abstract void OnLoadedLate(GameObject sceneRoot, params object[] parameters);
	
	protected abstract void OnLoadedInstant(BundleProxy.InstanceCreatedDelegate notifyDelegate);
			
	private void OnLoaded(GameObject sceneRoot, params object[] parameters)
	{
		m_isLoading = false;
		
		m_loadedInstance = sceneRoot;
		
		if (m_refCount == 0)
		{
			DestroyLoadedInstance();
		}
		
		OnLoadedLate(sceneRoot, parameters);
	}

	protected void DestroyLoadedInstance()
	{
		GameObject.Destroy(m_loadedInstance);
		
		m_loadedInstance = null;
	}
	
	
	private void Awake()
	{
		m_proxy = GetComponent<BundleProxy>();
		
		DebugUtils.Assert(m_proxy != null, "Attempting to load shared scene with no bundle proxy bound!");
	}
}
	

public class HSMSceneRefCountClone : HSMSceneRefCountBase
{	
	protected override void OnLoadedInstant(BundleProxy.InstanceCreatedDelegate notifyDelegate)
	{
		GameObject go = (GameObject)GameObject.Instantiate(m_loadedInstance);
		go.transform.parent = m_loadedInstance.transform.parent;
		// Copies made here come from the already deactivated original, so they must be switched
		// on.
		go.SetActive(true);
		
		notifyDelegate(go);
	}
	
	protected override void OnLoadedLate(GameObject sceneRoot, params object[] parameters)
	{			
		if (m_refCount > 0)
		{		
			foreach (var notifier in m_loadedDelegates.Values)
			{
				GameObject go = (GameObject)GameObject.Instantiate(m_loadedInstance);
				go.transform.parent = m_loadedInstance.transform.parent;
				
				notifier(go, parameters);
			}
			
			// The copies above were taken while the original was still active; deactivating it
			// afterwards keeps it as a hidden source for later copies.
			m_loadedInstance.SetActive(false);
		}
		
		m_loadedDelegates.Clear();
	}
}
