/*
 * Static menu state and back-key flags live here for other scripts to read. An Escape key release
 * raises a back-key flag that expires a few frames later if no reader clears it.
 * ButtonClickSocialShare starts a test share and logs the result.
 */
using UnityEngine;

public class BackKeyEnums:MonoBehaviour
{
	void Start() {
		DontDestroyOnLoad(gameObject);
    }
	
	public static menuState m_menuState=menuState.NONE;
	public static menuState m_prevPopMenu;
	public static ButtonState m_resultScreenNextButton;
	private int updateCnt;
	public static bool m_activeBackKey=false;
	public static bool m_BackKeyPress=false;
	void Update () {
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			m_BackKeyPress=false;
			m_activeBackKey=true;
			updateCnt=0;
        }
		else if(m_activeBackKey)
		{
			// The flag expires after the counter passes 5: it stays set for about six frames after
			// the release frame, which gives scripts polling in Update time to consume it.
			if(updateCnt>5)
			{
				m_activeBackKey=false;
				updateCnt=0;
			}
			else{updateCnt++;}
		}
    }
}

/* Class used to trigger a share dialog of a specific type set to the to be shared file name*/
public class ButtonClickSocialShare : MonoBehaviour {
    void OnClick() {
        MonoSingleton<Elvevik.Social.SocialManager>.Instance.Share("TEST_FRAMEWORK_SHARE", (bool status, Elvevik.Social.SocialMethod method) => {
            Debug.Log("Social share of " + method + ", status: " + status);
        }, null);
    }
}
