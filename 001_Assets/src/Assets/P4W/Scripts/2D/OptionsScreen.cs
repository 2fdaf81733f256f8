/*
 * Drives the options modal. At Start it sets each toggle button's visual state to match the saved
 * profile settings. Every frame it keeps the Facebook and Google Play account panel current, ties
 * blur to the show/hide spring and lets the back key dismiss the modal. Its button handlers flip
 * profile flags, open the email composer, show credits, share an invite or open the terms page.
 * BindModalInstance has to run before the back key or the exit area can dismiss anything.
 */
using System;
using UnityEngine;

public class OptionsScreen : MonoBehaviour 
{
  /// <summary>
  /// Localisation IDs for the handedness label, resolved through the localiser whenever handedness
  /// is shown or toggled.
  /// </summary>
  [SerializeField] private string m_leftHandedID = "id_left_handed";
  [SerializeField] private string m_rightHandedID = "id_right_handed";

	/// <summary>
	/// A localisation ID, not literal text; OnProblemClick resolves it into the email subject.
	/// </summary>
	[SerializeField] private string m_problemSubjectText  = "id_email_title_rap";
	[SerializeField] private string m_problemEmailAddress = "report-problem@studio.example";
  /// <summary>
  /// This is the recipient that OnProblemClick actually passes to the email composer.
  /// </summary>
  [SerializeField] private string m_problemRelianceEmailAddress = "support@publisher.example";

	[SerializeField] private string m_featureSubjectText  = "id_email_title_raf";
	[SerializeField] private string m_featureEmailAddress = "ideas@studio.example";
  [SerializeField] private string m_featureRelianceEmailAddress = "support@publisher.example";

  /// <summary>
  /// Opened by OnTermsOfService.
  /// </summary>
  [SerializeField] private string m_tosURL = "http://terms.studio.example";

  [SerializeField] private UIButtonPlayAnimation m_leftHandedBtn;
  [SerializeField] private UIButtonPlayAnimation m_gyroBtn;
  [SerializeField] private UIButtonPlayAnimation m_soundBtn;
  [SerializeField] private UIButtonPlayAnimation m_controlsBtn;
  [SerializeField] private UILabel m_leftHandedLbl;

  [SerializeField] private PrefabResource m_creditsScreen;
  
  [SerializeField] private GameObject m_errorPopup;

  [SerializeField] private GameObject m_socialInformationPanel;
  [SerializeField] private GameObject m_facebookLogout;

  [SerializeField] private UILabelLocalised m_facebookUserName;
  [SerializeField] private UILabelLocalised m_gamecenterUserName;
  
  private IScreenModalInstance m_screenInstance;

  private FxController m_fxController;

  SpringUIShowHide m_spring;

  /// <summary>
  /// True while the credits modal is open, which makes UpdateSocialInfoPannel hide the social
  /// panel.
  /// </summary>
  bool m_hideSocialInfoPanel;

  bool m_lastGamecenterAuthenticated;
  /// <summary>
  /// Last Facebook login state seen, so the name label is rewritten only when it changes or an
  /// update is forced.
  /// </summary>
  bool m_lastFacebookLogin;

  /// <summary>
  /// Start time for the credits-duration analytics computed in OnCreditsDissmised.
  /// </summary>
  DateTime m_creditsOpenedTimestamp;


  void Awake()
  {
    m_spring = GetComponent<SpringUIShowHide>();
  }

  /// <summary>
  /// Buttons start in their "on" look, so each one is clicked only when its setting differs from
  /// that. The message component is disabled around the forced click so that only the toggle
  /// animation plays; otherwise the handler would run and flip the stored setting back.
  /// </summary>
  void Start()
  {
    if( UserProfile.IsLeftHanded )
    {
      m_leftHandedBtn.GetComponent<UIButtonMessage>().enabled = false;
      m_leftHandedBtn.SendMessage("OnClick" );
      m_leftHandedBtn.GetComponent<UIButtonMessage>().enabled = true;

      m_leftHandedLbl.text = Localiser.Instance.GetString( m_leftHandedID );
    }
    else
    {
      m_leftHandedLbl.text = Localiser.Instance.GetString( m_rightHandedID );
    }
    
    if( !UserProfile.IsGyroOn )
    {
      // Trick to toggle the button, we force it to play the animation and set the label.
      m_gyroBtn.GetComponent<UIButtonMessage>().enabled = false;
      m_gyroBtn.SendMessage("OnClick" );
      m_gyroBtn.GetComponent<UIButtonMessage>().enabled = true;
    }
    
    if (!UserProfile.IsSoundOn)
    {
      // Trick to toggle the button, we force it to play the animation and set the label.
      m_soundBtn.GetComponent<UIButtonMessage>().enabled = false;
      m_soundBtn.SendMessage("OnClick" );
      m_soundBtn.GetComponent<UIButtonMessage>().enabled = true;
    }

	// The controls button is optional and is skipped when it is unassigned.
	if(m_controlsBtn != null && !UserProfile.DirectControls)
	{
		  // Trick to toggle the button, we force it to play the animation and set the label.
		  m_controlsBtn.GetComponent<UIButtonMessage>().enabled = false;
		  m_controlsBtn.SendMessage("OnClick" );
		  m_controlsBtn.GetComponent<UIButtonMessage>().enabled = true;
	}

    // Thinking about what happens if this is zero due to
    // some unforseen bug.
    m_fxController = GameObject.FindObjectOfType(typeof(FxController)) as FxController;
    // A missing FxController only raises an assert; Update checks for null before applying blur.
    if( m_fxController == null )
    {
      DebugUtils.Assert( "OptionsScreen: Unable to find FxController!");
    }

    m_hideSocialInfoPanel = false;
  }

  /// <summary>
  /// The user-info subscription made here is removed in OnDisable, so callbacks stop while the
  /// screen is inactive.
  /// </summary>
  void OnEnable()
  {
    // Restore the Facebook login if the session is still valid.
    if( OnlineStudio.Facebook.RGFacebook.Instance.IsSessionValid && 
        !FB.IsLoggedIn)
    {
      OnlineStudio.Facebook.RGFacebook.Instance.Login();
    }

    OnlineStudio.Facebook.RGFacebook.Instance.OnHasUserInfo += HasFacebookUserInfo;
    if( !OnlineStudio.Facebook.RGFacebook.Instance.HasUserInfo && FB.IsLoggedIn )
    {
      OnlineStudio.Facebook.RGFacebook.Instance.GetUserInfo();
    }
    // Forced, so both name labels are written on every enable even if the login state has not
    // changed.
    UpdateSocialInfoPannel(true);
  }

  void OnDisable()
  {
    OnlineStudio.Facebook.RGFacebook.Instance.OnHasUserInfo -= HasFacebookUserInfo;
  }

  void HasFacebookUserInfo()
  {
    UpdateSocialInfoPannel(true);
  }

  /// <summary>
  /// Shows the panel only when it is not hidden for credits, exists, and either Facebook or Google
  /// Play is signed in. In the per-frame unforced call, the Facebook label changes only on a login
  /// change, while the Google Play label is rewritten on every call while signed in.
  /// </summary>
  private void UpdateSocialInfoPannel( bool force =false )
  {
    if( !m_hideSocialInfoPanel && m_socialInformationPanel != null && ( FB.IsLoggedIn || PlayGameServices.isSignedIn() ) )
    {
        m_socialInformationPanel.SetActive(true);
        m_facebookLogout.SetActive( FB.IsLoggedIn );

        if (m_lastFacebookLogin != FB.IsLoggedIn || force)
        {
          m_lastFacebookLogin = FB.IsLoggedIn;

          if ( FB.IsLoggedIn )
          {
            if (!OnlineStudio.Facebook.RGFacebook.Instance.HasUserInfo)
            {
              OnlineStudio.Facebook.RGFacebook.Instance.GetUserInfo();
            }

            // With no saved username the label keeps its previous text.
            if ( PlayerPrefs.HasKey( "FB_USERNAME" ) )
            {
              m_facebookUserName.SetTextWithArgs("id_facebook_name", PlayerPrefs.GetString( "FB_USERNAME" ) );
            }

            Debug.Log( "Player name : " + PlayerPrefs.GetString( "FB_USERNAME" ) );

          }
          else
          {
            m_facebookUserName.TextID = "id_facebook_nouser";
          }
        }

        if( PlayGameServices.isSignedIn() || force )
        {
          if (PlayGameServices.isSignedIn())
          {
            GPGPlayerInfo playerInfo = PlayGameServices.getLocalPlayerInfo();
            m_gamecenterUserName.SetTextWithArgs("id_googleplay_name", playerInfo.name);
          }
          else
          {
            m_gamecenterUserName.TextID = "id_googleplay_nouser";
          }
        }
    }
    else if( m_socialInformationPanel != null )
    {
      m_socialInformationPanel.SetActive(false);
    }
  }

  void Update()
  {
    if( m_spring != null )
    {
      if( m_fxController != null ) { m_fxController.m_blurAmount = m_spring.LerpT; }
    }
    
    UpdateSocialInfoPannel();
    
    if(BackKeyEnums.m_menuState == menuState.OPTIONS)
    {  
      // Without a bound modal instance the back key flag stays set and nothing is dismissed.
      if( BackKeyEnums.m_activeBackKey && m_screenInstance != null)
      {
        OnExitAreaPressed();
      }
    }
  }

  /// <summary>
  /// Clears the back key flag after dismissing, so one press yields one dismissal.
  /// </summary>
  void OnExitAreaPressed()
  {
    m_screenInstance.Dismiss(null);
    ApplicationEventsListener.LogOptionsEvent();
    BackKeyEnums.m_activeBackKey = false;
  }

  void BindModalInstance( IScreenModalInstance screenModal )
  {
      m_screenInstance = screenModal;
  }

  void OnLeftHandedClick()
  {
    UserProfile.IsLeftHanded = !UserProfile.IsLeftHanded;

    if (UserProfile.IsLeftHanded)
    {
      m_leftHandedLbl.text = Localiser.Instance.GetString( m_leftHandedID );
    }
    else
    {
      m_leftHandedLbl.text = Localiser.Instance.GetString( m_rightHandedID );
    }
  }
    
  void OnTermsOfService()
  {
    Application.OpenURL( m_tosURL );
  }

  private void OnFacebookLogoutClicked()
  {
    OnlineStudio.Facebook.RGFacebook.Instance.Logout();
    
    AnalyticsManager.LogEvent(new Game_FacebookLogoutClicked());
  }

  void OnGyroClick()
  {
    UserProfile.IsGyroOn = !UserProfile.IsGyroOn;
  }

  /// <summary>
  /// The music override also mutes sound effects, whatever the sound setting is.
  /// </summary>
  void OnSoundClick()
  {
    UserProfile.IsSoundOn = !UserProfile.IsSoundOn;
    AudioManager.MuteSound(!UserProfile.IsSoundOn || UserProfile.MuteMusicOverride);
  }

  void OnControlsClick()
  {
    UserProfile.DirectControls = !UserProfile.DirectControls;
  }

  /// <summary>
  /// The social panel is hidden while credits are showing. The menu state switches to CREDITS even
  /// when no credits screen is assigned.
  /// </summary>
  void OnCreditsClick()
  {
    if (m_creditsScreen != null)
    {

      m_hideSocialInfoPanel = true;
      ModalSystem.ShowModalDialog( m_creditsScreen, ModalSystem.ModalPriority.Dialog, null, OnCreditsDissmised );
      AnalyticsManager.LogEvent( new Game_CreditsOpened() ); 
      m_creditsOpenedTimestamp = DateTime.UtcNow;
    }

    BackKeyEnums.m_menuState = menuState.CREDITS;
  }

    
  /// <summary>
  /// Duration is in milliseconds; for example, dismissing 2.5 seconds after opening logs "2500".
  /// </summary>
  void OnCreditsDissmised( IClientModalInstance instance )
  {
    m_hideSocialInfoPanel = false;
    AnalyticsManager.LogEvent(new Game_CreditsDismissed(){ Duration = (DateTime.UtcNow - m_creditsOpenedTimestamp).TotalMilliseconds.ToString() });
  }

  /// <summary>
  /// Opens the composer with an empty body; MailAvailable is always reported as "true".
  /// </summary>
  void OnIdeaClick()
  {
    //  Invokes the system email composer with predetermined
    //  subject and recipient.
    
    EtceteraAndroid.showEmailComposer(m_featureRelianceEmailAddress, Localiser.Instance.GetString( m_featureSubjectText), string.Empty, false);
    
    AnalyticsManager.LogEvent( new Game_GotAnIdeaTapped()
    { 
      TotalStarsEarned = ChallengeContext.CurrentListOfChallenges.QuerryAllStars().ToString(),
      MailAvailable = "true"
    } );
  }

  /// <summary>
  /// Fills the body with the OS and device text from GetDeviceInfoForProblem.
  /// </summary>
  void OnProblemClick()
  {
    //  Invokes the system email composer with predetermined
    //  subject, recipient and the device information as body.

    EtceteraAndroid.showEmailComposer(m_problemRelianceEmailAddress, Localiser.Instance.GetString( m_problemSubjectText ), GetDeviceInfoForProblem(), false);
    
    AnalyticsManager.LogEvent( new Game_ReportAProblemTapped()
    { 
      TotalStarsEarned = ChallengeContext.CurrentListOfChallenges.QuerryAllStars().ToString(),
      MailAvailable = "true", 
      Device = SystemInfo.deviceModel,
      OSVersion = SystemInfo.operatingSystem
    });
  }

  /// <summary>
  /// Sets the menu state to the social screen before sharing, so back-key handling follows the
  /// share UI.
  /// </summary>
  void OnInviteClick()
  {
    //Share a link to download the app.
    BackKeyEnums.m_menuState = menuState.SOCIALSCREEN; 
    
    SocialShareEvent analyticScheme = new SocialShareEvent();
    analyticScheme.Source="OptionsScreen";
    analyticScheme.CurrentApplicationState = ApplicationEventsListener.CurrentSessionState;
    
    Elvevik.Social.SocialManager.Instance.Share("ID_INVITE_A_FRIEND",null, analyticScheme );
  }

  /// <summary>
  /// Produces two CRLF-separated lines, e.g. "OS: &lt;os&gt;" followed by "Device: &lt;model&gt;".
  /// </summary>
  string GetDeviceInfoForProblem()
  {
    string operatingSystem = SystemInfo.operatingSystem;
    string device = SystemInfo.deviceModel;
    
    return String.Format("OS: {0}\r\nDevice: {1}", operatingSystem, device);
  }
}
