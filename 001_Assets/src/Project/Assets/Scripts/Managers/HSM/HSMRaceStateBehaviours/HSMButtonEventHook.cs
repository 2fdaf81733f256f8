using System;
using UnityEngine;


public class HSMButtonEventHook : MonoBehaviour
{
    /// <summary>
    /// Gets or sets on click method.
    /// </summary>
    /// <value>
    /// The on click method.
    /// </value>
    public System.Action<GameObject> OnClickMethod { get; set; }
	
	/// <summary>
	/// Raises the click event.
	/// </summary>
	void OnClick() {
		// The menu state is cleared only when a handler is attached.
		if (OnClickMethod != null)
		{
			BackKeyEnums.m_menuState = menuState.NONE;
			OnClickMethod(this.gameObject);
		}
	}
	
	void Update()
	{
		// Back key on the results screen. When the Next button is deactivated, the object named
		// "Quit" handles it; otherwise the one named "Next" does. Names are compared exactly.
		if(BackKeyEnums.m_activeBackKey)
		{
			if (BackKeyEnums.m_menuState == menuState.RESULT_SCREEN)
			{
				if(BackKeyEnums.m_resultScreenNextButton == ButtonState.DEACTIVE)
				{	
					if(this.gameObject.name.Equals("Quit"))
					{
						// Cleared before the click so that no other hook acts on the same key
						// press.
						BackKeyEnums.m_activeBackKey = false;
						OnClick();
						BackKeyEnums.m_resultScreenNextButton = ButtonState.NONE;
					}
				}
				else
				{
					if(this.gameObject.name.Equals("Next"))
					{
						BackKeyEnums.m_activeBackKey = false;
						OnClick();
						BackKeyEnums.m_resultScreenNextButton = ButtonState.NONE;
					}
				}
			}
		}
	}
}
