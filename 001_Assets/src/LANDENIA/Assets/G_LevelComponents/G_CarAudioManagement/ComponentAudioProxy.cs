/*
 * Base for components that load an audio prefab through an AssetBundleProxy on Start. The subclass
 * supplies the prefab name, which is written into the proxy's scene data just before
 * instantiation. The created object is then handed to the subclass's OnComponentAudioLoaded.
 */
using UnityEngine;

public abstract class ComponentAudioProxy : MonoBehaviour 
{
	#region Constants
	#endregion

	#region Variables
	
	[SerializeField] protected AssetBundleProxy m_associatedAssetProxy = null;

	#endregion

	#region Methods
	// Use this for initialization
	public void Start () 
	{
		LoadComponentAudio();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(m_associatedAssetProxy != null)
		{
			if(m_associatedAssetProxy.Bundle.Error != null)
			{
			}
		}
	}

	public void LoadComponentAudio(params object[] parameters)
	{
		m_associatedAssetProxy.SceneData.PrefabName = GetPrefabName();
		m_associatedAssetProxy.Instantiate(OnComponentAudioLoaded, parameters);
	}

	protected abstract void OnComponentAudioLoaded(GameObject go, params object [] parameters);

	protected abstract string GetPrefabName();
	#endregion


	#region Properties
	#endregion
}
