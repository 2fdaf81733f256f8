/*
 * Hands every owning state the one loaded scene instance. When it first arrives, its state
 * behaviours are bound and told they have loaded once, and then each waiting owner is notified
 * with that same root.
 */
using UnityEngine;

public class HSMSceneRefCountShare : HSMSceneRefCountBase
{
	private HSMLinkMethods m_methods = new HSMLinkMethods();
	
	protected override void OnLoadedInstant(BundleProxy.InstanceCreatedDelegate notifyDelegate)
	{
		notifyDelegate(m_loadedInstance);
	}
	
	protected override void OnLoadedLate(GameObject sceneRoot, params object[] parameters)
	{
		if (m_refCount > 0)
		{
			m_methods.Clear();
			
			HSMLinkMethods.BindStateBehaviours(sceneRoot, m_methods);
			
			m_methods.CallStateLoaded();
			
			foreach (var notifier in m_loadedDelegates.Values)
			{
				notifier(sceneRoot, parameters);
			}
		}
	
		m_loadedDelegates.Clear();
	}
}
