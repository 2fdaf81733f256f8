/*
 * On click, forwards progress to an HSMProgressEventHook that is assigned, set through
 * ProgressHook, or found in the parents at Start, clearing the pause-menu state first.
 */
using UnityEngine;

public class HSMProgressEventButton : MonoBehaviour
{
    [SerializeField]
    private HSMProgressEventHook m_progressHook;

    public HSMProgressEventHook ProgressHook
    {
        set 
        { 
            m_progressHook = value;
        }
    }

	// Use this for initialization
	void Start () 
	{
        // The search runs only when none was assigned.
        if (m_progressHook == null)
        {
            m_progressHook = NGUITools.FindInParents<HSMProgressEventHook>(gameObject);
        }
	}
	
	void OnClick () 
	{
        if (m_progressHook != null)
        {
			if(BackKeyEnums.m_menuState == menuState.PAUSE_MENU)
			{
				BackKeyEnums.m_menuState = menuState.NONE;
			}
			
            m_progressHook.Progress(gameObject, null);
        }
	}
}
