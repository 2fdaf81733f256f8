using UnityEngine;

////////////////////////////////////////////////////////////////////////////////////////////////////
// shows the asserts that DebugUtils fires while asserts are displayed visually
public class AssertPopupManager : MonoBehaviour
{
	// Fields
	private static AssertPopupManager sm_instance;

	// Properties
	public static bool IsValid { get { return sm_instance != null; } }

	public static AssertPopupManager Instance { get { return sm_instance; } }

	// Methods
	private void Awake()
	{
		sm_instance = this;
	}

	private void OnDestroy()
	{
		if (sm_instance == this)
		{
			sm_instance = null;
		}
	}

	public void CreateAssertPopup(string text)
	{
		Debug.Log("[Assert] " + text);
	}
}
