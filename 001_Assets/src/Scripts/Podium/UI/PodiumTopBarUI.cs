/*
 * Runs the podium screen's top bar, which opens the settings modal, the Play Games services modal
 * and the store. The challenge pull-out stays hidden while either modal is open. m_optionsInstance
 * is the shared guard: both modals open only when it is null, and their close callbacks reset it,
 * so these handlers never stack a second one. If the player is not signed in, an info dialog
 * starts authentication and sets a static pending flag. Update polls that flag and opens the
 * services modal once sign-in succeeds. Awake picks iPad or default prefabs before any handler
 * reads them.
 */
using UnityEngine;
using Fabric;

using System;

/// <summary>
/// Guarantees the SpringUIShowHide that Awake fetches, so m_spring is never missing when handlers
/// check IsTransitioning.
/// </summary>
[RequireComponent(typeof(SpringUIShowHide))]
public class PodiumTopBarUI : MonoBehaviour
{
	[SerializeField]
	private PrefabResource m_settingsModalPrefab;
	[SerializeField]
	private PrefabResource m_GPServicesModalPrefab;
	
	[SerializeField]
	private PrefabResource m_sharePopupDialog;
	
	[SerializeField]
	private PrefabResource m_settingsModalPrefabIPad;
	[SerializeField]
	private PrefabResource m_GPServicesModalPrefabIPad;
	[SerializeField]
	private PrefabResource m_modalDialogPrefab;

  [SerializeField]
  private ChallengeListPullOut m_pullOut;

	[SerializeField]
	private HSMProgressEventHook m_storeProgressor;

	public Action AboutToShowSettings;
	public Action AboutToHideSettings;
	public Action AboutToShowStore;

	private SpringUIShowHide m_spring;

	/// <summary>
	/// Non-null while a settings or services modal opened from this bar is showing.
	/// </summary>
	private IClientModalInstance m_optionsInstance;
	private IClientModalInstance GPSPopUp;

	/// <summary>
	/// Static, so it is shared by every instance and survives this object. It is set when an
	/// unsigned player presses the services button and read each frame by Update.
	/// </summary>
	public static bool m_isGPGSScreenShowPending = false;
	private PrefabResource m_settingsPrefabUsed;
	private PrefabResource m_GPServicesPrefabUsed;
	void Awake()
	{
		m_spring = GetComponent<SpringUIShowHide>();
		SetSettingsPrefab();
  		SetGPServicesPrefab();
	}
	void OnDestroy()
	{
		m_settingsModalPrefab.ClearReference();
    	m_GPServicesModalPrefab.ClearReference();
	}


	void ShowGPSPopUp()
	{
		MessageBox.MessageBoxData data = new MessageBox.MessageBoxData();
		data.Title = "id_gps_title";
		data.Body = "id_googleplayservices_info";
		GPSPopUp = ModalSystem.ShowModalDialog(m_modalDialogPrefab, 
		                                            ModalSystem.ModalPriority.Priority3,
		                                            data, OnSuccessCallback
		                                            );
	}
	/// <summary>
	/// Runs when the Play Games info dialog is dismissed. A back-key dismissal skips
	/// authentication, and the flag is reset afterwards so the next dismissal is judged afresh.
	/// </summary>
	void OnSuccessCallback(IClientModalInstance instance)
	{
		GPSPopUp = null;
		if (BackKeyEnums.m_BackKeyPress == false)
		{
			if (Debug.isDebugBuild)
			{
				Debug.Log("OnSuccessCallback");
			}
			PlayGameServices.authenticate();
		}
		BackKeyEnums.m_BackKeyPress = false;
	}

	void OnGameCentrePressed()
	{
		if (!m_spring.IsTransitioning)
		{
			if (m_optionsInstance == null)
			{
				if(!PlayGameServices.isSignedIn())
				{
				    m_isGPGSScreenShowPending = true;
					ShowGPSPopUp();
				}
				else
				{
				    m_optionsInstance = ModalSystem.ShowModalDialog(m_GPServicesPrefabUsed,
				                                            ModalSystem.ModalPriority.Priority4,
				                                            null, OnPlayServicesPopupClosed );
				    m_pullOut.Hide(true);
				        
				    if (AboutToShowSettings != null)
				    {
				        AboutToShowSettings();
				    }
				}
			}

			// Logged on every press made outside a transition, even when a modal is already open
			// or only the sign-in dialog was shown.
			ApplicationEventsListener.LogGameCenterAccessed();
		}
	}
	/// <summary>
	/// Repeats the signed-in branch of OnGameCentrePressed once a pending sign-in completes.
	/// </summary>
	void Update()
	{
		if (m_isGPGSScreenShowPending)
		{
			if (PlayGameServices.isSignedIn())
			{
				if (!m_spring.IsTransitioning)
				{
					if (m_optionsInstance == null)
					{
						m_optionsInstance = ModalSystem.ShowModalDialog(m_GPServicesPrefabUsed,
						                                                ModalSystem.ModalPriority.Priority4,
						                                                null, OnPlayServicesPopupClosed );
						m_pullOut.Hide(true);
						
						if (AboutToShowSettings != null)
						{
							AboutToShowSettings();
						}
					}
					
					ApplicationEventsListener.LogGameCenterAccessed();
				}
				// Cleared as soon as the player is signed in, even if the spring was transitioning
				// and no modal opened that frame.
				m_isGPGSScreenShowPending = false;
			}
		}
	}

	/// <summary>
	/// Frees the guard, restores the pull-out and notifies listeners, in the same way as
	/// OnSettingsClosed.
	/// </summary>
	void OnPlayServicesPopupClosed(IClientModalInstance instance)
	{
		m_optionsInstance = null;
    m_pullOut.Hide(false);
    
		if (AboutToHideSettings != null)
		{
			AboutToHideSettings();
		}
	}
	
	void OnGameCenterAuthenticated(bool success)
	{
	  // Unsubscribes first, so each subscription gets one result.
	  UserProfile.OnGameCenterAuthenticated -= OnGameCenterAuthenticated;

	  if (success)
	  {
      UnityEngine.Social.Active.ShowLeaderboardUI();
	  }
	  else
	  {
	    MessageBox.MessageBoxData data = new MessageBox.MessageBoxData();
	    data.Title = "id_gamecenter_error";
	    data.Body = "id_gameplay_error_desc";
	    data.Dismiss = "id_okay";
	    ModalSystem.ShowModalDialog(m_modalDialogPrefab, ModalSystem.ModalPriority.Priority3, data, null);
	  }
	}

	void OnSettingsPressed()
	{
		if (!m_spring.IsTransitioning)
		{
			if (m_optionsInstance == null)
			{

					m_optionsInstance = ModalSystem.ShowModalDialog(m_settingsPrefabUsed,
				                                                 ModalSystem.ModalPriority.Priority4,
				                                                 null, OnSettingsClosed);
					m_pullOut.Hide(true);



        if (AboutToShowSettings != null)
        {
          AboutToShowSettings();
        }
			}
		}

	}

	void OnSettingsClosed(IClientModalInstance instance)
	{
		m_optionsInstance = null;
    m_pullOut.Hide(false);

    if (AboutToHideSettings != null)
    {
      AboutToHideSettings();
    }
	}

	void SetSettingsPrefab()
	{
		// Only the iPad category gets the iPad prefab; every other category uses the default.
		if(Utilities.GetDeviceCategory() == Utilities.DeviceCategory.iPad)
		{
			m_settingsPrefabUsed = m_settingsModalPrefabIPad;
		}
		else
		{
			m_settingsPrefabUsed = m_settingsModalPrefab;
		}
	}

	void SetGPServicesPrefab()
	{
		if(Utilities.GetDeviceCategory() == Utilities.DeviceCategory.iPad)
		{
			m_GPServicesPrefabUsed = m_GPServicesModalPrefabIPad;
		}
		else
		{
			m_GPServicesPrefabUsed = m_GPServicesModalPrefab;
		}
	}
	void OnShopPressed (GameObject btn)
	{
		if (!m_spring.IsTransitioning)
		{
			AnalyticsManager.LogEvent(new StoreScreenOpened()
			{
				EnteredFrom = "Main Menu",
				ShopType = "Main"
			});
			ShowShop();

		}
	}

	/// <summary>
	/// Unlike OnShopPressed, this public entry does no transition check and logs no analytics
	/// event.
	/// </summary>
	public void ShowShop()
	{
		m_storeProgressor.Progress(m_storeProgressor.gameObject, null);

		if (AboutToShowStore != null)
		{
			AboutToShowStore();
		}
	}
}
