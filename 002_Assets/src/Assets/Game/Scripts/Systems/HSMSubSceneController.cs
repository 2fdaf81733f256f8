/*
 * Runs the state behaviours and slaves under this object when there is no HSMController in the
 * scene, or when m_forceSurvival is set. Start registers them and fires loaded, then enter. Update
 * and LateUpdate forward update and render-update calls.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using HSMEditor;

public class HSMSubSceneController : MonoBehaviour
{
	private const string c_stringTablePath = "Assets/Game/CorePrefabs/StringTableLoader.prefab";

	[SerializeField] private bool m_forceSurvival = false;
	private HSMLinkMethods m_methods = new HSMLinkMethods();
	
	public void Start()
	{
		if(m_forceSurvival || UnityEngine.Object.FindObjectOfType(typeof(HSMController)) == null)
		{
			HSMStateSlave[] components = GetComponentsInChildren<HSMStateSlave>();
			foreach(HSMStateSlave slave in components)
			{
				m_methods.Add(slave);
			}
			
			HSMStateBehaviour[] scripts = GetComponentsInChildren<HSMStateBehaviour>();
			foreach(HSMStateBehaviour script in scripts)
			{
				m_methods.Add(script);
			}
			
			m_methods.CallStateLoaded();
			m_methods.CallStateEnter();
		}
		else
		{
			// Only this component is removed; the GameObject and its children remain.
			Destroy(this);
		}
	}	
	
	public void Update()
	{
		m_methods.CallStateUpdate();
	}

	public void LateUpdate()
	{
		m_methods.CallStateRenderUpdate();
	}
}
