/*
 * Routes requests to share a configured message over Facebook, Twitter, mail, SMS, the photo
 * gallery or an app review prompt, and reports the outcome. Public entry points look up a
 * ShareData entry by ID in m_shareData and check network or composer availability. They show error
 * popups through ModalSystem, then hand off to the platform plugins. Mail, SMS and gallery work
 * goes through small handler objects that wait on plugin events. Most paths end in
 * OnSuccessCallback, which calls the caller's callback and then raises OnShareResult. Message text
 * is built by SocialiseString, which localises an ID and fills placeholder tags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

using Facebook = OnlineStudio.Facebook;

namespace Elvevik.Social
{
	public class SocialManager : MonoSingleton<SocialManager>
	{
		/// <summary>
		/// Placeholder tags that SocialiseString replaces inside localised text; the ID_ constants
		/// below are the localisation keys for the game name, hashtag and studio values.
		/// </summary>
		private const string c_playerNameTag = "[PLAYER_NAME]";
        private const string c_gameNameTag = "[GAME_NAME]";
		private const string c_URLTag = "[TINYURL]";
		private const string c_gameHashtagTag = "[GAME_HASHTAG]";
		private const string c_studioTag = "[STUDIO_NAME]";
		private const string c_gameNameID = "ID_GAME_NAME";
		private const string c_gameHashtagID = "ID_GAME_HASHTAG";
		private const string c_studioID = "ID_STUDIO_NAME";

		/// <summary>
		/// Substituted for the URL tag by SocialiseString and passed as the link to the Facebook
		/// and Twitter composers; GameURL can change it at runtime.
		/// </summary>
		[SerializeField] private string m_gameURL = "http://www.game.example";
        [SerializeField] private string m_reviewITunesAppID = "YOUR_ITUNES_APP_ID";
		[SerializeField] private string m_gameIconURL = "http://www.game.example/touch-icon-iphone4.png";
		[SerializeField] private string m_gameAndriodIconURL = "http://cdn.studio.example/Games/touch_icon_android.png";

		[SerializeField] private TextAsset m_emailBodyTemplate;
		[SerializeField] private TextAsset m_imageEmailBodyTemplate;
		
		[SerializeField] private SocialManagerData m_shareData;
		[SerializeField] private PrefabResource m_sharePopupDialog;
		[SerializeField] private PrefabResource m_errorPopup;
		[SerializeField] private PrefabResource m_spinnerPopup;
		/// <summary>
		/// Passed to the review prompt as the number of hours between prompts.
		/// </summary>
		[SerializeField] private int m_hoursBetweenRatePrompts = 72;

		/// <summary>
		/// Optional last pass in SocialiseString; when null, the tag-replaced text is returned
		/// unchanged.
		/// </summary>
		private IStringSocialiser m_stringSocialiser;
		
		/// <summary>
		/// Raised after the request's own callback for every outcome that reaches
		/// OnSuccessCallback, failures and popup closes included, with that request's ShareData and
		/// userData.
		/// </summary>
		public event Action<bool, SocialMethod, ShareData, object> OnShareResult;

		/// <summary>
		/// Requires m_imageEmailBodyTemplate to be assigned; it is the mail body used when a local
		/// image is attached, with [BODY] replaced.
		/// </summary>
		public string ImageEmailBodyTemplate
		{
			get { return m_imageEmailBodyTemplate.text; }
		}

		public string EmailBodyTemplate
		{
			get { return m_emailBodyTemplate.text; }
		}

		public string GameURL
		{
			get { return m_gameURL;  }
			set { m_gameURL = value; }
		}
		
		/// <summary>
		/// Backed by the Android icon field; used as the Facebook dialog image when an entry has no
		/// image path.
		/// </summary>
		public string GameIconURL
		{
			get { return m_gameAndriodIconURL;  }
			set { m_gameAndriodIconURL = value; }
		}

		public IStringSocialiser StringSocialiser
		{
			get {return m_stringSocialiser;}
			set { m_stringSocialiser = value;}
		}

		public override void Init()
		{
			DontDestroyOnLoad(gameObject);
		}

		/// <summary>
		/// Passes string.Empty as the image, which ActualFacebookShare and MailShareHandler treat
		/// as no image.
		/// </summary>
		public void Share(string shareID, Action<bool, SocialMethod> result, object userData)
		{
			Debug.Log("Share(string shareID, Action<bool, SocialMethod> result, object userData ");
			Share(shareID, result, string.Empty, false,  userData);
		}
		

		public void Share(string shareID, Action<bool, SocialMethod> result, string imgLoc, bool isImageLocal, object userData)
		{
			// An unknown ID has already reported failure to result inside GetShareData, so
			// returning is enough here.
			ShareData data = GetShareData(shareID, result);
			if ( data == null )
			{
				return;
			}

			// Rate entries skip the popup and go straight to the review prompt; every other type
			// opens the share popup.
			switch ( data.ShareType )
			{
				case SocialType.Rate:
					RateTheApp(data, result, userData);
					break;
				default:
					Share(data, result, imgLoc, isImageLocal, userData);
					break;
			}
		}
		
		private void Share(ShareData data, Action<bool, SocialMethod> result, string imgLoc, bool isImageLocal, object userData)
		{
			Debug.Log("Share(string 2222222222222222223333333 ");
			// GetShareData returns the list element itself, so these writes stay on the entry in
			// m_shareData and are seen by later requests for the same ID.
			data.ImagePath = imgLoc;
			data.IsImageLocal = isImageLocal;
			
			// The popup receives the callback inside SocialPopupData; when it closes,
			// OnPopupClosed reports to the caller only if TriggerCallback has not already run.
			SocialPopupData targetData = new SocialPopupData {Data = data, SuccessCallback = result, UserData = userData};
			ModalSystem.ShowModalDialog( m_sharePopupDialog, ModalSystem.ModalPriority.UserDialog, targetData, OnPopupClosed);
			
		}

		public void ShareFacebook(string shareID, Action<bool, SocialMethod> resultCallback, object userData)
		{
			ShareData data = GetShareData(shareID, resultCallback);

			if ( Debug.isDebugBuild )
			{
				Debug.Log("!!!!!!!!!!!!!!!!!data" + data + ":shareID:" + shareID + "data.ImagePath::" + (data != null ? data.ImagePath : null));
			}

			if ( data == null )
			{
				return;
			}

			// The entry keeps whatever ImagePath it already holds from the asset or an earlier
			// Share call; nothing here resets it.
			ShareFacebook(data, resultCallback, userData);
		}
		
		/// <summary>
		/// Three outcomes. With no network, it shows an error and reports false once the popup is
		/// dismissed. When not logged in, it starts a login and continues in LoginCallback.
		/// Otherwise it shares at once.
		/// </summary>
		public void ShareFacebook(ShareData shareData, Action<bool, SocialMethod> resultCallback, object userData)
		{
			if ( Debug.isDebugBuild )
			{
				Debug.Log("!!!!!!!!!!!!!!ShareFacebook");
			}
			

			if ( Debug.isDebugBuild )
			{
				Debug.Log("!!!!!!!!!!!!!!OnSuccessCallback");
			}

			if ( Application.internetReachability == NetworkReachability.NotReachable )
			{
				if ( Debug.isDebugBuild )
				{
					Debug.Log("!!!!!!!!!!!!!!internetReachability");
				}
				
				MessageBox.MessageBoxData data = new MessageBox.MessageBoxData
				{
					Title = "id_error",
					Body = "id_network_not_available"
				};
				ModalSystem.ShowModalDialog(m_errorPopup, ModalSystem.ModalPriority.Error, data, (instance) => { OnSuccessCallback(false, SocialMethod.Facebook, shareData, resultCallback, userData); });
			}
			else if ( !Facebook.RGFacebook.Instance.IsLoggedIn )
			{
				if ( Debug.isDebugBuild )
				{
					Debug.Log("!!!!!!!!!!!!!!ShareFacebook11");
				}
				
				// Login is asynchronous; the share data, callback and userData travel in the
				// closure to LoginCallback.
				Facebook.RGFacebook.Instance.Login((success) => LoginCallback(success, shareData, resultCallback, userData));
			}
			else
			{
				if ( Debug.isDebugBuild )
				{
					Debug.Log("!!!!!!!!!!!!!!ShareFacebook12");
				}
				
				ActualFacebookShare(shareData, resultCallback, userData);
			}
		}
		
		/// <summary>
		/// On failure the caller hears back after the error popup closes, or at once with a logged
		/// error when no error popup is configured.
		/// </summary>
		void LoginCallback(bool success, ShareData shareData, Action<bool, SocialMethod> resultCallback, object userData)
		{
			Debug.Log("LoginCallback :  " + success);
			if ( success )
			{
				ActualFacebookShare(shareData, resultCallback, userData);
			}
			else if ( m_errorPopup != null )
			{
				MessageBox.MessageBoxData data = new MessageBox.MessageBoxData
				{
					Title = "id_error",
					Body = "id_social_facebook_no_valid_session"
				};
				ModalSystem.ShowModalDialog(m_errorPopup, ModalSystem.ModalPriority.Error, data, (instance) => { OnSuccessCallback(false, SocialMethod.Facebook, shareData, resultCallback, userData); });
			}
			else
			{
				Debug.LogError("id_social_facebook_no_valid_session", this);
				OnSuccessCallback(false, SocialMethod.Facebook, shareData, resultCallback, userData);
			}
		}

		/// <summary>
		/// Picks the Facebook call from the entry. Invites use InviteFriends, and a local image is
		/// read and posted to the wall. Otherwise the feed dialog gets the game URL plus the remote
		/// image path, or the icon URL when the path is empty.
		/// </summary>
		private void ActualFacebookShare(ShareData shareData, Action<bool, SocialMethod> resultCallback, object userData)
		{
			
			Debug.Log("ActualFacebookShare  !shareData.IsInvite ");
			
			if ( !shareData.IsInvite )
			{
				
				if ( Debug.isDebugBuild )
				{
					Debug.Log("!!!!!!!!!!!!!!!!!!!!!ActualFacebookShare::" + shareData.ImagePath + "::REWARDS::"+ shareData.Rewards+ "::shareData.FacebookHeader::"+ shareData.FacebookHeader+ "resultCallback"+ resultCallback.Method);
				}
				

				

					
					// Only an exact string.Empty selects the icon branch below; a null ImagePath
					// is treated as having an image.
					if ( shareData.ImagePath != string.Empty )
					{
						if ( shareData.IsImageLocal )
						{
							// Reads the whole file synchronously before any spinner is shown; a
							// missing file makes File.ReadAllBytes throw at this point.
							byte[] stream = File.ReadAllBytes(shareData.ImagePath);
							
							IClientModalInstance spinner = null;
							if ( m_spinnerPopup != null )
							{
								// The spinner instance is captured by the post callback so
								// OnSuccessPostCallback can dismiss it; it stays null when no
								// spinner prefab is set.
								spinner = ModalSystem.ShowModalDialog(m_spinnerPopup, ModalSystem.ModalPriority.Spinner);
							}
							
							
								Debug.Log("1111111111111111111111111");
								Facebook.RGFacebook.Instance.PostImageToWall(
									SocialiseString(shareData.FacebookBody),
									stream,
									(success) => OnSuccessPostCallback(spinner, success, SocialMethod.Facebook, shareData, resultCallback, userData)
									);

						}
						else
						{
							
							Debug.Log("2222222222222222222222");
							Facebook.RGFacebook.Instance.OpenFacebookDialog(
								SocialiseString(shareData.FacebookHeader),
								SocialiseString(shareData.FacebookBody),
								GameURL,
								shareData.ImagePath,
								(success) => OnSuccessCallback(success, SocialMethod.Facebook, shareData, resultCallback, userData)
								);
						}
					}
					else
					{
						
						if ( Debug.isDebugBuild )
						{
							Debug.Log("!!!!!!!!!!!!!!!!!!!!!ActualFacebookShare::" + shareData.ImagePath + "::REWARDS::"+ shareData.Rewards+ "::shareData.FacebookHeader::"+ shareData.FacebookHeader+ "resultCallback"+ resultCallback.Method);
						}
						
						Facebook.RGFacebook.Instance.OpenFacebookDialog(
							SocialiseString(shareData.FacebookHeader),
							SocialiseString(shareData.FacebookBody),
							GameURL,
							GameIconURL,
							(success) => OnSuccessCallback(success, SocialMethod.Facebook, shareData, resultCallback, userData)
							);
					}
			
				

			}
			else
			{
			
				Debug.Log("!!!!!!!!!!!!!!!!!!!!!InviteFriends ");
				Facebook.RGFacebook.Instance.InviteFriends(
					SocialiseString(shareData.FacebookHeader),
					SocialiseString(shareData.FacebookBody),
					(success) => OnSuccessCallback(success, SocialMethod.Facebook, shareData, resultCallback, userData)
				);
			}
			
		}

		/// <summary>
		/// Dismisses the spinner, if one was shown, before reporting, so the caller's callback runs
		/// with the spinner gone.
		/// </summary>
		private void OnSuccessPostCallback(IClientModalInstance spinner, bool success, SocialMethod type, ShareData shareData, Action<bool, SocialMethod> chainedCallback, object userData)
		{
			Debug.Log("OnSuccessPostCallbackOnSuccessPostCallbackOnSuccessPostCallbackOnSuccessPostCallback");
			if ( spinner != null )
			{
				ModalSystem.DismissModal(spinner);
			}
			OnSuccessCallback(success, type, shareData, chainedCallback, userData);
		}
		/// <summary>
		/// Reports failure immediately through the normal result path without calling Facebook.
		/// </summary>
		public void LikeAppOnFacebook(ShareData shareData, Action<bool, SocialMethod> resultCallback, object userData)
		{
			Debug.Log("LikeAppOnFacebook LikeAppOnFacebook LikeAppOnFacebook");
			OnSuccessCallback(false, SocialMethod.Facebook, shareData, resultCallback, userData);
		}

		public void ShareEmail(string shareID, Action<bool, SocialMethod> resultCallback, object userData)
		{
			Debug.Log("ShareEmail  ShareEmail. ShareEmail ");
			ShareData data = GetShareData(shareID, resultCallback);
			if ( data == null )
			{
				return;
			}

			ShareEmail(data, resultCallback, userData);
		}

		public void ShareIMessage(string shareID, Action<bool, SocialMethod> resultCallback, object userData)
		{
			ShareData data = GetShareData(shareID, resultCallback);
			if ( data == null )
			{
				return;
			}

			ShareIMessage(data, resultCallback, userData);
		}
 		 
		public void ShareTwitter(string shareID, Action<bool, SocialMethod> resultCallback, object userData)
		{
			ShareData data = GetShareData(shareID, resultCallback);
			if ( data == null )
			{
				return;
			}

			ShareTwitter(data, resultCallback, userData);
		}
		
		/// <summary>
		/// Same shape as ShareFacebook. With no network or no composer, it shows an error and
		/// reports false when the popup closes. When CanTweet is set, the composer gets the
		/// socialised text, the game URL and the entry's image path.
		/// </summary>
		public void ShareTwitter(ShareData shareData, Action<bool, SocialMethod> resultCallback, object userData)
		{
			if ( Application.internetReachability == NetworkReachability.NotReachable )
			{
				MessageBox.MessageBoxData data = new MessageBox.MessageBoxData
				{
					Title = "id_error",
					Body = "id_network_not_available"
				};
				ModalSystem.ShowModalDialog(m_errorPopup, ModalSystem.ModalPriority.Error, data, (instance) => { OnSuccessCallback(false, SocialMethod.Twitter, shareData, resultCallback, userData); });
			}
			else if ( Twitter.Instance.CanTweet )
			{
				Twitter.Instance.ShowComposer(SocialiseString(shareData.TwitterBody), m_gameURL, shareData.ImagePath, (success) => OnSuccessCallback(success, SocialMethod.Twitter, shareData, resultCallback, userData));
			}
			else if ( m_errorPopup != null )
			{
				MessageBox.MessageBoxData data = new MessageBox.MessageBoxData
				{
					Title = "id_error",
					Body = "id_invite_a_friend_twitter_composer_not_availalble"
				};

				ModalSystem.ShowModalDialog(m_errorPopup, ModalSystem.ModalPriority.Error, data, (instance) => { OnSuccessCallback(false, SocialMethod.Twitter, shareData, resultCallback, userData); });
			}
			else
			{
				Debug.LogError("id_invite_a_friend_twitter_composer_not_availalble", this);
				OnSuccessCallback(false, SocialMethod.Twitter, shareData, resultCallback, userData);
			}
		}
		
		
		
		/// <summary>
		/// The result arrives later through the gallery plugin events handled by CameraRollHandler
		/// and is reported as SocialMethod.Photo.
		/// </summary>
		public void SaveImageToCameraRoll(ShareData shareData, Action<bool, SocialMethod> resultCallback, object userData)
		{
			Debug.Log("SaveImageToCameraRollSaveImageToCameraRollSaveImageToCameraRoll ");
			AsyncHandler<CameraRollHandler>.Fire(new CameraRollHandler(this, shareData, resultCallback, userData));	
		}

		/// <summary>
		/// MailShareHandler opens the composer; the result arrives later, when the plugin's
		/// prompt-finished event fires.
		/// </summary>
		public void ShareEmail(ShareData shareData, Action<bool, SocialMethod> resultCallback, object userData)
		{	

			if ( Debug.isDebugBuild )
			{
				Debug.Log("MAIL STARTING"+ m_errorPopup);
			}

		
				AsyncHandler<MailShareHandler>.Fire(new MailShareHandler(this, shareData, resultCallback, userData));
			

		

			if ( Debug.isDebugBuild )
			{
				Debug.Log("MAIL STARTING111"+ m_errorPopup);
			}
		}

		/// <summary>
		/// Opens the SMS composer through iMessageShareHandler when the plugin reports it
		/// available. Otherwise it reports false as SocialMethod.iMessage, after an error popup if
		/// one is configured.
		/// </summary>
		public void ShareIMessage(ShareData shareData, Action<bool, SocialMethod> resultCallback, object userData)
		{
				
				if ( EtceteraAndroid.isSMSComposerAvailable() )
				{
					AsyncHandler<iMessageShareHandler>.Fire(new iMessageShareHandler(this, shareData, resultCallback, userData));
				}
				else if ( m_errorPopup != null )
				{
					MessageBox.MessageBoxData data = new MessageBox.MessageBoxData
					{
						Title = "id_error",
						Body = "Id_invite_a_friend_messageandriod_composer_not_availalble"
					};
					ModalSystem.ShowModalDialog(m_errorPopup, ModalSystem.ModalPriority.Error, data, (instance) => { OnSuccessCallback(false, SocialMethod.iMessage, shareData, resultCallback, userData); });
				}
				else
				{
					Debug.LogError("Id_invite_a_friend_messageandriod_composer_not_availalble", this);
					OnSuccessCallback(false, SocialMethod.iMessage, shareData, resultCallback, userData);
				}
			}
		


		/// <summary>
		/// Shows the plugin's review prompt with the entry's socialised email header and body as
		/// its text, spaced by m_hoursBetweenRatePrompts.
		/// </summary>
		public void RateTheApp(ShareData shareData, Action<bool, SocialMethod> result, object userData)
		{
				EtceteraAndroid.askForReview
					(0, 1, m_hoursBetweenRatePrompts, SocialiseString(shareData.EmailHeader), SocialiseString(shareData.EmailBody), false);
		}

		/// <summary>
		/// Runs when the share popup closes and always reports false with SocialMethod.None. If the
		/// popup already fired the caller's callback through TriggerCallback, that callback is
		/// dropped, so only OnShareResult sees this second report.
		/// </summary>
		private void OnPopupClosed(IClientModalInstance popupInstance)
		{
			Debug.Log("OnPopupClosed ..................... ");
			SocialPopupData data = popupInstance.ProvidedDismissData as SocialPopupData;
			if (data != null)
			{
				OnSuccessCallback(false, SocialMethod.None, data.Data, data.CallbackTriggered ? null : data.SuccessCallback, data.UserData);
			}
		}

		/// <summary>
		/// Single exit for results: the request's own callback runs first, then the OnShareResult
		/// listeners; either may be absent.
		/// </summary>
		private void OnSuccessCallback(bool success, SocialMethod type, ShareData shareData, Action<bool, SocialMethod> chainedCallback, object userData)
		{
			Debug.Log("OnSuccessCallback  ..................... " + success);
			if (chainedCallback != null)
			{
				chainedCallback(success, type);
			}
			
			if (OnShareResult != null)
			{
				OnShareResult(success, type, shareData, userData);
			}
		}

		/// <summary>
		/// Linear search by exact ID, where the first match wins if IDs repeat. On no match it
		/// logs, calls resultCallback with (false, None) right away and returns null, so callers
		/// must stop.
		/// </summary>
		private ShareData GetShareData(string shareID, Action<bool, SocialMethod> resultCallback)
		{
			ShareData data = m_shareData.Shares.Find(x => { return x.ID == shareID; });

			if ( data == null )
			{
				Debug.LogError(string.Format("Tried to request share {0}. This ID could not be found in the data provided.", shareID));
				
				if ( resultCallback != null )
				{
					resultCallback(false, SocialMethod.None);
				}
				return null;
			}
			return data;
		}

		/// <summary>
		/// Localises textID, then replaces the tags in this order: game name, player name, game
		/// URL, studio, hashtag; finally it applies m_stringSocialiser if set. Each Replace works
		/// on the previous output, so an earlier inserted value containing a later tag is replaced
		/// too. Example: "[PLAYER_NAME] plays [GAME_NAME]" with player name X becomes "X plays "
		/// followed by the localised game name. Needs Instance to exist.
		/// </summary>
		public static string SocialiseString(string textID)
		{
            
            string socialisedMessage = Localiser.Instance.GetString(textID).Replace(c_gameNameTag, GetGameName());

            socialisedMessage = socialisedMessage.Replace(c_playerNameTag, GetPlayerName());
            socialisedMessage = socialisedMessage.Replace(c_URLTag, Instance.m_gameURL);
			socialisedMessage = socialisedMessage.Replace(c_studioTag, Localiser.Instance.GetString(c_studioID));
			socialisedMessage = socialisedMessage.Replace(c_gameHashtagTag, Localiser.Instance.GetString(c_gameHashtagID));

			if (Instance.m_stringSocialiser != null)
			{
				socialisedMessage = Instance.m_stringSocialiser.Socialise(socialisedMessage);
			}
            return socialisedMessage;
        }

        /// <summary>
        /// Localised on first use and cached for the rest of the run; nothing here resets it, so a
        /// later language change does not reach it.
        /// </summary>
        private static string s_gameName = null;
        public static string GetGameName()
        {
	        if (s_gameName == null)
	        {
	        	s_gameName = Localiser.Instance.GetString(c_gameNameID);
	        }
	        return s_gameName;
        }
        
		/// <summary>
		/// Prefers a non-empty Facebook user name, then the signed-in Play Games player's name,
		/// then the localised default player name.
		/// </summary>
		public static string GetPlayerName()
		{
				if ( Facebook.RGFacebook.Instance.UserName.Length > 0 )
				{
					return Facebook.RGFacebook.Instance.UserName;
				}
				else
				{
					if ( PlayGameServices.isSignedIn() )
					{
						GPGPlayerInfo player = PlayGameServices.getLocalPlayerInfo();
						return player.name;
					}
					else
					{
						return Localiser.Instance.GetString("id_profile_default_player_name");
					}
				}
			
		}
		

		/// <summary>
		/// Disables each given Behaviour, re-enables them all, then yields once; with no arguments
		/// it only yields.
		/// </summary>
		public IEnumerator TakeScreenShot(string filename, params Behaviour[] gameObjects)
		{
			
			if ( Debug.isDebugBuild )
			{
				Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! TakeScreenShot");
			}
			

				foreach (Behaviour obj in gameObjects)
					obj.enabled = false;
			
				if ( Debug.isDebugBuild )
				{
					Debug.Log("TakeScreenShot andriod");
				}
			
				if ( Debug.isDebugBuild )
				{
					Debug.Log("TakeScreenShot andriod Done");
				}
			

				foreach (Behaviour obj in gameObjects)
					obj.enabled = true;

			yield return 0;
		}
		
		

		/// <summary>
		/// Carries a share request through the popup: the popup can fire the result with State and
		/// Method via TriggerCallback, and OnPopupClosed reads CallbackTriggered to avoid reporting
		/// to the caller twice.
		/// </summary>
		public class SocialPopupData
		{
			public ShareData Data;
			public bool CallbackTriggered = false;
			public Action<bool, SocialMethod> SuccessCallback;
            public bool State;
            public SocialMethod Method;
			public object UserData;

			/// <summary>
			/// Runs SuccessCallback at most once per instance; the flag is set even when
			/// SuccessCallback is null.
			/// </summary>
			public void TriggerCallback()
			{
				if (!CallbackTriggered)
				{
					CallbackTriggered = true;
					if ( SuccessCallback != null )
					{
						SuccessCallback(State, Method);
					}
				}
			}
		}

		/// <summary>
		/// Base for requests that finish on a plugin event. Fire calls Send, which subscribes to
		/// plugin events and opens the native UI; the subclass's event handler then calls
		/// Sucessfull, which reports through Owner.OnSuccessCallback. The static event subscription
		/// keeps the handler object reachable until it unsubscribes.
		/// </summary>
		private abstract class AsyncHandler<T> where T : AsyncHandler<T>
		{
			protected Action<bool, SocialMethod> ResultCallback;
			protected AsyncHandler<T> Self;
			protected ShareData Data;
			protected SocialMethod Method;
			protected object UserData;
			protected SocialManager Owner;

			public abstract void Send();

			public AsyncHandler(SocialManager owner, ShareData data, SocialMethod method, Action<bool, SocialMethod> resultCallback, object userData)
			{
				Owner = owner;
				Data = data;
				Method = method;
				ResultCallback = resultCallback;
				UserData = userData;
			}

			/// <summary>
			/// Skips reporting when Owner is null but still releases.
			/// </summary>
			protected void Sucessfull(bool status)
			{
				if ( Owner != null )
				{
					Owner.OnSuccessCallback(status, Method, Data, ResultCallback, UserData);
				}
				Release();
			}

			public void Release()
			{
				Self = null;

			}
			
			/// <summary>
			/// Sends right away; a null handler is ignored.
			/// </summary>
			public static void Fire(T handler)
			{
				if ( handler != null )
				{
					handler.Send();
				}
			}
		}

		private class CameraRollHandler : AsyncHandler<CameraRollHandler>
		{
			public CameraRollHandler(SocialManager owner, ShareData shareData, Action<bool, SocialMethod> resultCallback, object userData) :
				base(owner, shareData, SocialMethod.Photo, resultCallback, userData)
			{

			}

			
			/// <summary>
			/// Subscribes before starting the save so that a reply from the plugin has a listener.
			/// </summary>
			public override void Send()
			{
				EtceteraAndroidManager.photoChooserCancelledEvent += onSavePhotoAndriodFailed;
				EtceteraAndroidManager.photoChooserSucceededEvent += onSavePhotoAndriodSucceeded;
				EtceteraAndroid.saveImageToGallery(Data.ImagePath, "F1Challenge");
				if ( Debug.isDebugBuild )
				{
					Debug.Log("!!!Send press photoChooserEvent");
				}
			}
			/// <summary>
			/// Either outcome removes both handlers, so only the first gallery event after Send is
			/// reported for this request.
			/// </summary>
			void onSavePhotoAndriodFailed()
			{
				EtceteraAndroidManager.photoChooserCancelledEvent -= onSavePhotoAndriodFailed;
				EtceteraAndroidManager.photoChooserSucceededEvent -= onSavePhotoAndriodSucceeded;
				if ( Debug.isDebugBuild )
				{
					Debug.Log("!!!onSavePhotoAndriodFailed");
				}
				Sucessfull(false);

			}

			void onSavePhotoAndriodSucceeded(string strFullPath)
			{
				EtceteraAndroidManager.photoChooserCancelledEvent -= onSavePhotoAndriodFailed;
				EtceteraAndroidManager.photoChooserSucceededEvent -= onSavePhotoAndriodSucceeded;
				if ( Debug.isDebugBuild )
				{
					Debug.Log("!!!onSavePhotoAndriodSucceeded" + strFullPath);
				}
				Sucessfull(true);

			}
			
			private void onSavePhotoFailed(string error)
			{
				Sucessfull(false);
			}

			private void onSavePhotoSucceeded()
			{
				Sucessfull(true);
			}
		}

		

		private class MailShareHandler : AsyncHandler<MailShareHandler>
		{
			public MailShareHandler(SocialManager owner, ShareData shareData, Action<bool, SocialMethod> resultCallback, object userData)
				: base(owner, shareData, SocialMethod.Mail, resultCallback, userData)
			{
			}

			/// <summary>
			/// Attaches the image only when ImagePath is non-empty and IsImageLocal. The body is
			/// the matching template with [BODY] replaced by the socialised email body, whose
			/// two-character \n sequences become &lt;br /&gt;. For example, "Hi\nYou" with a
			/// literal backslash-n becomes "Hi&lt;br /&gt;You".
			/// </summary>
			public override void Send()
			{
				EtceteraAndroidManager.promptFinishedWithTextEvent += onMailComposerFinishedEvent;
		
					if ( Data.ImagePath != string.Empty && Data.IsImageLocal )
					{
						EtceteraAndroid.showEmailComposer(string.Empty,
							
							SocialiseString(Data.EmailHeader),
							Owner.ImageEmailBodyTemplate.
								Replace("[BODY]",
									SocialiseString(Data.EmailBody).Replace("\\n", "<br />"))
							, true, Data.ImagePath);
						
						if ( Debug.isDebugBuild )
						{
							Debug.Log("subject::" + SocialiseString(Data.EmailHeader) + "text::" +
									  Owner.ImageEmailBodyTemplate.
										  Replace("[BODY]",
											  SocialiseString(Data.EmailBody).Replace("\\n", "<br />")) + "attachmentFilePath::" + Data.ImagePath);
						}
					}
					else
					{
						EtceteraAndroid.showEmailComposer(string.Empty, SocialiseString(Data.EmailHeader),
							Owner.EmailBodyTemplate.
								Replace("[BODY]",
									SocialiseString(Data.EmailBody).Replace("\\n", "<br />"))
							, true);
						
						if ( Debug.isDebugBuild )
						{
							Debug.Log("subject::" + SocialiseString(Data.EmailHeader) + "text::" +
									  Owner.ImageEmailBodyTemplate.
										  Replace("[BODY]",
											  SocialiseString(Data.EmailBody).Replace("\\n", "<br />")) + "attachmentFilePath::" + Data.ImagePath);
						}
					}
					
				
				
			}

			/// <summary>
			/// Success means the plugin's result text is exactly "Sent"; any other text reports
			/// false.
			/// </summary>
			private void onMailComposerFinishedEvent(string result)
			{
				EtceteraAndroidManager.promptFinishedWithTextEvent -= onMailComposerFinishedEvent;
				if ( Debug.isDebugBuild )
				{
					Debug.Log("onMailComposerFinishedEvent");
				}
				Sucessfull(result == "Sent");
			}
		}

		private class iMessageShareHandler : AsyncHandler<iMessageShareHandler>
		{
			public iMessageShareHandler(SocialManager owner, ShareData shareData, Action<bool, SocialMethod> resultCallback, object userData)
				: base(owner, shareData, SocialMethod.iMessage, resultCallback, userData)
			{
			}

			/// <summary>
			/// Listens on the same prompt-finished event as mail and opens the SMS composer with
			/// the socialised IMessageBody.
			/// </summary>
			public override void Send()
			{
				EtceteraAndroidManager.promptFinishedWithTextEvent += onMessageComplete;
				EtceteraAndroid.showSMSComposer(SocialiseString(Data.IMessageBody));
			}

			/// <summary>
			/// Unsubscribes first, then reports success only for a result of exactly "Sent".
			/// </summary>
			private void onMessageComplete(string result)
			{
				EtceteraAndroidManager.promptFinishedWithTextEvent -= onMessageComplete;
				Sucessfull(result == "Sent");
			}
		}
	}
}
