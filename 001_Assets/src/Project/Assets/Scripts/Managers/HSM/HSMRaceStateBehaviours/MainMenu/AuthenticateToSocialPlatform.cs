/*
 * Logs the player into the social platforms on state entry and exits once a result arrives. While
 * enabled it listens to Google Play Games events. Entry starts the UserProfile login and, with
 * network access, initialises the Facebook wrapper, logging in when its session is valid.
 * StateUpdate polls m_authProcessFinished, set by a Google Play Games success or failure or by the
 * UserProfile callback, then unsubscribes that callback and exits. Achievement metadata fetched on
 * success is later passed to the QuestManager when a data reload succeeds.
 */
using System.Collections.Generic;
using UnityEngine;

using IxneFen = OnlineStudio;

public class AuthenticateToSocialPlatform : HSMStateBehaviour 
{
    private bool m_authProcessFinished;
    private bool m_authSetupDone;
    private QuestManager m_qm;
    private List<GPGAchievementMetadata> achievements;
    /// <summary>
    /// Static, so the signed-in flag is shared across instances and outlives this state; the
    /// success, failure and sign-out events set it.
    /// </summary>
    public static bool m_gPlusSignedIn = false;

    private void Awake()
    {
	}

    void OnEnable()
    {
        GPGManager.authenticationSucceededEvent += authenticationSucceededEvent;
        GPGManager.authenticationFailedEvent += authenticationFailedEvent;
        GPGManager.reloadDataForKeyFailedEvent += reloadDataForKeyFailedEvent;
        GPGManager.reloadDataForKeySucceededEvent += reloadDataForKeySucceededEvent;
		GPGManager.userSignedOutEvent += userSignedOutEvent;
    }

    void OnDisable()
    {
        GPGManager.authenticationSucceededEvent -= authenticationSucceededEvent;
        GPGManager.authenticationFailedEvent -= authenticationFailedEvent;
        GPGManager.reloadDataForKeyFailedEvent -= reloadDataForKeyFailedEvent;
        GPGManager.reloadDataForKeySucceededEvent -= reloadDataForKeySucceededEvent;
		GPGManager.userSignedOutEvent -=userSignedOutEvent;
	}

    private void StateEnter() 	
	{
        m_qm = FindObjectOfType(typeof(QuestManager)) as QuestManager;

        // Reset on each entry so a result from an earlier run does not end this one at once.
        m_authProcessFinished = false;
        m_authSetupDone = false;

		Debug.Log("devlog:Addeing events");
		PlayGameServices.setAchievementToastSettings(GPGToastPlacement.Top, 50);
		UserProfile.OnGameCenterAuthenticated += AuthenticationFinished;
		UserProfile.LoginToSocialPlatform();
		
		if (Application.internetReachability != NetworkReachability.NotReachable)
        {
			Debug.Log("AuthenticateToSocialPlatform: Try facebook init1111111111111;"); 
			if(IxneFen.Facebook.RGFacebook.Instance==null)
			{
				Debug.Log("Facebook1.Instance nulllllll;"); 
			}
			IxneFen.Facebook.RGFacebook.Instance.Init();
			
			Debug.Log("AuthenticateToSocialPlatform: Try facebook init222222222222222;"); 
			
			if (IxneFen.Facebook.RGFacebook.Instance.IsSessionValid)
			{
				Debug.Log("AuthenticateToSocialPlatform: IsSessionValid;"); 
				IxneFen.Facebook.RGFacebook.Instance.Login();
			}
			
			if (FB.IsLoggedIn)
			{
				IxneFen.Facebook.RGFacebook.Instance.GetUserInfo();
				Debug.Log("FB.IsLoggedIn: FB.IsLoggedIn in herrrrrrrrrrrr;"); 
			}
        }	
	}
	
	
	private void reloadDataForKeyFailedEvent(string error)
    {
    }

	private void userSignedOutEvent()
    {
		m_gPlusSignedIn = false;
		Debug.Log ("devlog:userSignedOutEvent ");
    }

    private void reloadDataForKeySucceededEvent(string param)
    {
        if (m_qm != null)
        {
            // achievements holds the list from the latest authentication success, or null if none
            // has arrived.
            m_qm.SynchronizeToGooglePlayGameServices(achievements);
        }
        else
        {
            DebugUtils.LogDebug("NO QUEST MANAGER - achievements will not work!");
        }
                
    }


    private void authenticationFailedEvent(string param)
    {
		// Stored as the text "true" or "false", not as a PlayerPrefs integer.
		PlayerPrefs.SetString("isGPGSCancelled", "true");
		Debug.Log("devlog:authenticationFailedEvent:AuthenticateToSocialPlatform " + param);
		m_gPlusSignedIn = false;
		m_authProcessFinished = true;
    }

    private void authenticationSucceededEvent(string param)
    {
		PlayerPrefs.SetString("isGPGSCancelled", "false");
		Debug.Log("devlog:authenticationSucceededEvent:AuthenticateToSocialPlatform " + param);
        achievements = PlayGameServices.getAllAchievementMetadata();
        m_authProcessFinished = true;
        m_authSetupDone = true;
		m_gPlusSignedIn = true;
    }

    private void StateUpdate()
    {
        if (m_authProcessFinished && !m_authSetupDone)
        {
        }

		
        if(m_authProcessFinished)
        {
            // Removed here because StateEnter adds it again on every entry; the Google Play Games
            // handlers stay until OnDisable.
            UserProfile.OnGameCenterAuthenticated -= AuthenticationFinished; 
            base.StateRequestExit(0);
        }
    }

    private void AuthenticationFinished(bool result)
    {
        m_authProcessFinished = true;
    }
}
