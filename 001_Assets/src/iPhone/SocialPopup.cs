/*
 * Drives a modal share dialog. Binding to a modal instance records which screen opened it in the
 * shared back-key menu state and then shows one of three panel layouts for the share data. Each
 * button hands the share to the social manager. A single in-progress flag blocks overlapping
 * actions from a button press until the share callback returns. A successful share grants matching
 * reward items, fills the share event's tracking fields and closes the popup. Closing maps the
 * menu state back to its parent screen, fires the caller's callback and dismisses the modal.
 * TwitterDisable, also here, shows only the second entry of its button and rule arrays.
 */
using System;
using Elvevik.Social;
using UnityEngine;

public class TwitterDisable : MonoBehaviour
{	
	private int index;
	public GameObject[] m_Button;
	public GameObject[] m_Rules;
	public GameObject m_BounusStar;
	public GameObject m_cameraRoll;
	public GameObject m_MMS;
	
	/// <summary>
	/// Hides every button and its matching rule, then shows the pair at index 1. m_Rules needs at
	/// least as many entries as m_Button, and both need at least two.
	/// </summary>
	void Start()
	{
		for (int count=m_Button.Length,i=0; i<count; i++)
		{
			m_Button[i].SetActive(false);
			m_Rules[i].SetActive(false);
		}
		index = 1;
		m_Button[index].SetActive(true);
		m_Rules[index].SetActive(true);
	}
}

namespace Elvevik.Social
{
    public class SocialPopup : MonoBehaviour
    {
        // Localised strings
        private const string c_shareString = "id_social_share_title";
        private const string c_inviteString = "id_invite_a_friend_title";
        private const string c_shareNoBonusString = "id_social_share_nobonus_title";
        private const string c_inviteNoBonusString = "id_invite_a_friend_nobonus_title";
		
        // Inner class stuff
        [SerializeField]
        private LikePanelData m_likePanelData = new LikePanelData();

        [SerializeField]
        private SmallPanelData m_smallPanelData = new SmallPanelData();

        [SerializeField]
        private DefaultPanelData m_defaultPanelData = new DefaultPanelData();

        /// <summary>
        /// Base layout. Populate sets the title from whether the share is an invite and whether
        /// HasBonus is set, then activates the root. Subclasses set HasBonus before calling the
        /// base, so the title reflects their reward badges. LikePanelData never sets it, so its
        /// title always uses a no-bonus ID.
        /// </summary>
        private class PanelData
        {
			[SerializeField]
            public GameObject m_root;
			
			[SerializeField]
            public UILabelLocalised m_titleLabel;
			
            protected bool HasBonus = false;
			
            public virtual void Populate(ShareData data)
            {
                // Swap title
                if(m_titleLabel != null)
                {
                    if(data.IsInvite)
                    {
                        m_titleLabel.TextID = HasBonus ? c_inviteString : c_inviteNoBonusString;
                    }
                    else
                    {
                        m_titleLabel.TextID = HasBonus ? c_shareString : c_shareNoBonusString;
                    }
                }
				
                // Enable root
                if(m_root != null)
                {
                    m_root.SetActive(true);
                }
            }
        }
		
        /// <summary>
        /// Full layout used for shares that allow more than Facebook and Twitter. It adds
        /// camera-roll and message buttons to the reward badges it inherits.
        /// </summary>
        [Serializable]
        private class DefaultPanelData : SmallPanelData
        {
			[SerializeField]
            public GameObject m_cameraRollBtn;
			
			[SerializeField]
            private BoxCollider m_cameraBtnCollider;
			
			[SerializeField]
            private UISprite m_cameraSprite;
			
			[SerializeField]
            public GameObject m_iMessageBtn;
			
			[SerializeField]
            public GameObject m_cameraRollBtnNoTwitter;
			
			[SerializeField]
            public GameObject m_iMessageBtnNoTwitter;
			
			/// <summary>
			/// A non-empty local image shows the camera-roll buttons and hides the message buttons;
			/// any other case does the reverse. ImagePath must not be null. Each pair is guarded
			/// only by its with-Twitter button, so the no-Twitter twin must be assigned whenever
			/// that button is.
			/// </summary>
			public override void Populate(ShareData data)
            {
                if(data.ImagePath.Length > 0 && data.IsImageLocal)
                {
                    if(m_iMessageBtn != null)
                    {
                        m_iMessageBtn.SetActive(false);
                        m_iMessageBtnNoTwitter.SetActive(false);
                    }
                    if(m_cameraRollBtn != null)
                    {
                        m_cameraRollBtn.SetActive(true);
                        m_cameraRollBtnNoTwitter.SetActive(true);
                    }
                }
                else
                {
                    if(m_iMessageBtn != null)
                    {
                        m_iMessageBtn.SetActive(true);
                        m_iMessageBtnNoTwitter.SetActive(true);
                    }
                    if(m_cameraRollBtn != null)
                    {
                        m_cameraRollBtn.SetActive(false);
                        m_cameraRollBtnNoTwitter.SetActive(false);
                    }
                }

				// For the car photo share ID, the camera button's collider is disabled so it
				// cannot be pressed, and its sprite is drawn at half alpha.
				if (data.ID.Equals ("ID_CAR_PHOTO_SHARE"))
				{					
					m_cameraBtnCollider.enabled=false;
					m_cameraSprite.alpha = 0.5F;
				}				
				// The base call is SmallPanelData.Populate. It sets up the reward badges and
				// HasBonus, then the title and root through PanelData.
				base.Populate(data);
            }
        }
		
        /// <summary>
        /// Layout for shares limited to Facebook and Twitter. It shows a star-count badge for each
        /// rewarded channel.
        /// </summary>
        [Serializable]
        private class SmallPanelData : PanelData
        {
			[SerializeField]
            public GameObject m_globalReward;
			
			[SerializeField]
            public UILabel m_globalRewardLabel;
			
			[SerializeField]
            public GameObject m_facebookReward;
			
			[SerializeField]
            public UILabel m_facebookRewardLabel;
			
			[SerializeField]
            public GameObject m_twitterReward;
			
			[SerializeField]
            public UILabel m_tweeterRewardLabel;
			
			[SerializeField]
            public GameObject m_globalRewardNoTwitter;
			
			[SerializeField]
            public UILabel m_globalRewardLabelNoTwitter;
			
			[SerializeField]
            public GameObject m_facebookRewardNoTwitter;
			
			[SerializeField]
            public UILabel m_facebookRewardLabelNoTwitter;
			
			/// <summary>
			/// All badges are hidden first, so badges from an earlier populate do not carry over.
			/// The Facebook, Twitter and no-Twitter Facebook objects and labels are not
			/// null-checked, so they must be assigned.
			/// </summary>
			public override void Populate(ShareData data)
            {
                if (m_globalReward != null)
                {
                    m_globalReward.SetActive(false);
                }
                m_facebookReward.SetActive(false);
                m_twitterReward.SetActive(false);
                if (m_globalRewardNoTwitter != null)
                {
                    m_globalRewardNoTwitter.SetActive(false);
                }
                m_facebookRewardNoTwitter.SetActive(false);
				
                // Reset flag
                HasBonus = false;
				
                // Reward
                if (data.Rewards != null)
                {
                    // Rewards whose item the user already owns are skipped, so no badge is shown
                    // for them.
                    for(int i=0;i<data.Rewards.Length;i++)
                    {
                        if(!UserProfile.IsItemOwned(data.Rewards[i].RewardItemID))
                        {
                            // The global badge needs the mask to equal all five methods exactly.
                            // Any other mask falls through to the per-channel tests. For example,
                            // Mail|Facebook shows the Facebook badge, and Facebook|Twitter also
                            // shows only the Facebook badge because that branch is tested first.
                            if(data.Rewards[i].ShareTypeMask == (SocialMethod.Mail | SocialMethod.MMS | SocialMethod.Facebook | SocialMethod.Twitter | SocialMethod.Photo))
                            {
                                if(m_globalReward != null && m_globalRewardLabel != null)
                                {
                                    m_globalReward.SetActive(true);
                                    HasBonus = true;
                                    // The label shows the item's star value. A later reward that
                                    // takes the same branch overwrites the text.
                                    m_globalRewardLabel.text = UserProfile.GetBonusItemStars(data.Rewards[i].RewardItemID).ToString();
                                }
                                if(m_globalRewardNoTwitter != null && m_globalRewardLabelNoTwitter != null)
                                {
                                    m_globalRewardNoTwitter.SetActive(true);
                                    HasBonus = true;
                                    m_globalRewardLabelNoTwitter.text = UserProfile.GetBonusItemStars(data.Rewards[i].RewardItemID).ToString();
                                }
                            }
                            else if((data.Rewards[i].ShareTypeMask & SocialMethod.Facebook) != 0)
                            {
                                m_facebookReward.SetActive(true);
                                m_facebookRewardNoTwitter.SetActive(true);
                                HasBonus = true;
                                m_facebookRewardLabel.text = UserProfile.GetBonusItemStars(data.Rewards[i].RewardItemID).ToString();
                                m_facebookRewardLabelNoTwitter.text = UserProfile.GetBonusItemStars(data.Rewards[i].RewardItemID).ToString();
                            }
                            else if((data.Rewards[i].ShareTypeMask & SocialMethod.Twitter) != 0)
                            {
                                m_twitterReward.SetActive(true);
                                HasBonus = true;
                                m_tweeterRewardLabel.text = UserProfile.GetBonusItemStars(data.Rewards[i].RewardItemID).ToString();
                            }
                        }
                    }
                }
				
                base.Populate(data);
            }
        }
		
        /// <summary>
        /// Invite layout with no extra widgets. Only its title and root are handled, and HasBonus
        /// stays false.
        /// </summary>
        [Serializable]
        private class LikePanelData : PanelData
        {

        }
		
        // Privates
        private bool m_operationInProgress = false;
		
        // Data
        private SocialManager.SocialPopupData m_popupData;
        /// <summary>
        /// Kept so Close can dismiss the modal. When it is null, Close still updates the menu state
        /// and fires the callback.
        /// </summary>
        private IScreenModalInstance m_modalInstance;
		
        // Controller Function
        private void BindModalInstance(IScreenModalInstance instance)
        {
            // Store for dismissing later
            m_modalInstance = instance;
            // Every button handler and Close read m_popupData, so binding must happen before any
            // interaction.
            m_popupData = instance.ProvidedShowData as SocialManager.SocialPopupData;
            DebugUtils.FatalAssert(m_popupData != null, "Data passed to Share popup dialog is invalid!!");
            // UserData may carry a SocialShareEvent whose Source names the opening screen. That
            // source selects which social menu state Update watches and Close later unwinds.
            // Without such an event, the menu state is left as it was.
            SocialShareEvent source_tag = m_popupData.UserData as SocialShareEvent;
            if (Debug.isDebugBuild && source_tag != null)
            {
                Debug.Log("--------------------  " + source_tag.Source);
            }
            string sCompare = source_tag != null ? source_tag.Source : null;
            if (source_tag != null)
            {
                switch (source_tag.Source)
                {
                    case "ChallengePullOut":
                        BackKeyEnums.m_menuState = menuState.CHALLENGELIST_SOCIAL;
                        if (Debug.isDebugBuild)
                        {
                            Debug.Log("-----------ChallengePullOut-------------");
                        }
                        break;
                    case "OptionsScreen":
                        BackKeyEnums.m_menuState = menuState.SOCIALSCREEN;
                        if (Debug.isDebugBuild)
                        {
                            Debug.Log("-----------OptionsScreen-------------");
                        }
                        break;
                    case "ResultScreen":
                        BackKeyEnums.m_menuState = menuState.PAUSE_SOCIAL;
                        if (Debug.isDebugBuild)
                        {
                            Debug.Log("-----------ResultScreen-------------");
                        }
                        break;
                    case "Photo":
                        BackKeyEnums.m_menuState = menuState.CAMERA;
                        break;
                    default:
                        // Any other source containing "Auto Share Popup" is treated like the
                        // result screen. Any other source leaves the menu state unchanged.
                        if (sCompare.Contains("Auto Share Popup"))
                            BackKeyEnums.m_menuState = menuState.PAUSE_SOCIAL;
                        if (Debug.isDebugBuild)
                        {
                            Debug.Log("-----------default-------------");
                        }
                        break;
                }
            }
            SetupPopup(m_popupData.Data);
        }
		
        void Update()
        {
            // Only the four social menu states set in BindModalInstance let the back key close
            // this popup.
            if (BackKeyEnums.m_menuState == menuState.SOCIALSCREEN || BackKeyEnums.m_menuState == menuState.PAUSE_SOCIAL || BackKeyEnums.m_menuState == menuState.CHALLENGELIST_SOCIAL
                || BackKeyEnums.m_menuState == menuState.CAMERA)
            {
                if (BackKeyEnums.m_activeBackKey == true)
                {
                    // The back-key flag is consumed even when an operation is running, so a back
                    // press during a share is dropped rather than queued.
                    BackKeyEnums.m_activeBackKey = false;
                    if (!m_operationInProgress)
                    {
                        m_operationInProgress = true;
                        Close();
                    }
                }
            }
        }
        /// <summary>
        /// All three roots are hidden before exactly one is populated. Invites use the like panel.
        /// Share types that mask to zero after removing Facebook and Twitter use the small panel,
        /// and anything else uses the default panel. For example, Facebook|Twitter gives 0 and
        /// picks the small panel, while Facebook|Mail leaves the Mail bit and picks the default
        /// panel.
        /// </summary>
        private void SetupPopup(ShareData data)
        {
			
            // Hide the extra widgets that aren't part of the prefab since they don't layout nice in editor
            if(m_likePanelData.m_root != null)
            {
                m_likePanelData.m_root.SetActive(false);
            }
            if(m_smallPanelData.m_root != null)
            {
                m_smallPanelData.m_root.SetActive(false);
            }
            if(m_defaultPanelData.m_root != null)
            {
                m_defaultPanelData.m_root.SetActive(false);
            }
			
            if(data.ShareType == SocialType.Invite)
            {
                m_likePanelData.Populate(data);
            }
            else if((data.SupportedShareTypes & ~(SocialMethod.Facebook | SocialMethod.Twitter)) == 0)
            {
                m_smallPanelData.Populate(data);
            }
            else
            {
                m_defaultPanelData.Populate(data);
            }
			
            // Clearing the flag here readies the popup for input each time it is set up.
            m_operationInProgress = false;
        }
		
        // Button functions
        private void OnMailClicked(GameObject button)
        {
            // Each share handler claims the in-progress flag and passes the share data,
            // CompletedCallback and the user data to the social manager. The flag stays set until
            // CompletedCallback runs, so repeated taps on any button are ignored meanwhile.
            if(!m_operationInProgress)
            {
                m_operationInProgress = true;
                MonoSingleton<SocialManager>.Instance.ShareEmail(m_popupData.Data, CompletedCallback, m_popupData.UserData);
            }
        }
        private void OnMessageClicked(GameObject button)
        {
            if(!m_operationInProgress)
            {
                m_operationInProgress = true;
                MonoSingleton<SocialManager>.Instance.ShareIMessage(m_popupData.Data, CompletedCallback, m_popupData.UserData);
            }
        }
        private void OnFacebookClicked(GameObject button)
        {
            if(!m_operationInProgress)
            {
                m_operationInProgress = true;
                MonoSingleton<SocialManager>.Instance.ShareFacebook(m_popupData.Data, CompletedCallback, m_popupData.UserData);
            }
        }
        private void OnTwitterClicked(GameObject button)
        {
            if(!m_operationInProgress)
            {
                m_operationInProgress = true;
                MonoSingleton<SocialManager>.Instance.ShareTwitter(m_popupData.Data, CompletedCallback, m_popupData.UserData);
            }
        }
        private void OnPhotoClicked(GameObject button)
        {
            if(!m_operationInProgress)
            {
                m_operationInProgress = true;
                // Saving to the camera roll reports through the same callback, so a successful
                // save also grants rewards matching its method and closes the popup.
                MonoSingleton<SocialManager>.Instance.SaveImageToCameraRoll(m_popupData.Data, CompletedCallback, m_popupData.UserData);
            }
        }
        private void OnLikeButtonClicked(GameObject button)
        {
            if(!m_operationInProgress)
            {
                m_operationInProgress = true;
                MonoSingleton<SocialManager>.Instance.LikeAppOnFacebook(m_popupData.Data, CompletedCallback, m_popupData.UserData);
            }
        }
		
        private void OnCloseClicked(GameObject button)
        {
            // The flag set here is not cleared on this path, so further button presses are ignored
            // after closing.
            if(!m_operationInProgress)
            {
                m_operationInProgress = true;
                Close();
            }
        }
		
        // Share delegate
        private void CompletedCallback(bool state, SocialMethod method)
        {
            // The result and method are stored on the popup data so the caller's callback, fired
            // from Close, can read them.
            m_popupData.State = state;
            m_popupData.Method = method;
            // The flag is cleared first, so after a failed share the popup stays open and another
            // button can be tried.
            m_operationInProgress = false;

            SocialShareEvent shareEvent = m_popupData.UserData as SocialShareEvent;
            int bonusToAwardInStars = 0;
            
            // Award bonus
            if(state)
            {

                // We shared succesfully via something that grants us a bonus
                ShareData.ShareReward[] rewards = m_popupData.Data.Rewards != null ? Array.FindAll<ShareData.ShareReward>(m_popupData.Data.Rewards, r => (r.ShareTypeMask & method) != 0) : null;
                // Only rewards whose mask includes the method used are considered. Stars are
                // counted only when a share event exists and the item is not already owned; the
                // ownership check runs before the grant. For example, two matching rewards worth 5
                // and 10 stars, with the first already owned, report 10. GrantBonusStarsItem is
                // called for every matching reward.
                if(rewards != null)
                {
                    for (int i = 0; i < rewards.Length; i++)
                    {
                        if (shareEvent != null && !UserProfile.IsItemOwned(rewards[i].RewardItemID))
                        {
                            bonusToAwardInStars += UserProfile.GetBonusItemStars(rewards[i].RewardItemID);
                        }
                        UserProfile.GrantBonusStarsItem(rewards[i].RewardItemID);
                    }
                }
            }

            // Track the share state if applicable
            if (shareEvent != null)
            {
                // Tracking fields are strings. A failed share records "0" and "False".
                shareEvent.BonusStarsAwarded = bonusToAwardInStars.ToString();
                shareEvent.Result = state.ToString();
            }
            if(state)
            {
                // Only a success closes the popup automatically. A failure leaves it open for
                // another attempt.
                Close();
            }
        }
        // Cleans up the popup
        private void Close()
        {
            // Each social state maps back to the screen that opened the popup, so the back key
            // then acts for that screen. Any other state resets to NONE.
            if (BackKeyEnums.m_menuState == menuState.SOCIALSCREEN)
            {
                BackKeyEnums.m_menuState = menuState.OPTIONS;
            }
            else if (BackKeyEnums.m_menuState == menuState.PAUSE_SOCIAL)
            {
                BackKeyEnums.m_menuState = menuState.RESULT_SCREEN;
            }
            else if (BackKeyEnums.m_menuState == menuState.CHALLENGELIST_SOCIAL)
            {
                BackKeyEnums.m_menuState = menuState.CHALLENGELIST;
            }
            else if (BackKeyEnums.m_menuState == menuState.CAMERA)
            {
                BackKeyEnums.m_menuState = menuState.MAINMENU;
            }
            else
            {
                BackKeyEnums.m_menuState = menuState.NONE;
            }


            // Call the delegate and then dismiss the popup
            m_popupData.TriggerCallback();
            // The callback fires before UserData is replaced, so it still sees the original share
            // event. The dismissed event then takes its place in the data passed to Dismiss.
            SocialShareEvent shareEvent = m_popupData.UserData as SocialShareEvent;
            if (shareEvent != null)
            {
                m_popupData.UserData = shareEvent.GetShareDialogDissmissedEvent();
            }
            if(m_modalInstance != null)
            {
                // Dismiss receives the popup data with the stored result, method and, when a share
                // event was present, the dismissed event.
                m_modalInstance.Dismiss(m_popupData);
            }
        }
    }
}
