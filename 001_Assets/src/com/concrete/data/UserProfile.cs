/*
 * Holds the player's persistent profile as one ScriptableObject, loaded lazily from Resources,
 * with static accessors over PlayerPrefs. Owned items live in two in-memory sets. One is filled
 * from the stored OwnedItems string, and the other also holds session-only unlocks.
 * UpdateItemsOwnership loads both sets, and GrantItem writes the persisted set back. Bonus stars
 * come from the owned items listed in m_starsItems and are cached. Settings properties cache their
 * PlayerPrefs value after the first read, and sign-in outcomes reach listeners through
 * OnGameCenterAuthenticated.
 */
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System;
using System.Collections.Generic;
using UnityEngine;

public class UserProfile : ScriptableObject, IKeyStorageInterface
{
    /// <summary>
    /// Unlock definitions searched by IsUnlocked and GetUnlockableForProduct; lookups by ID take
    /// the first match.
    /// </summary>
    [SerializeField] List<Unlockable> m_unlockables = new List<Unlockable>();

    // Bonus stars
    [Serializable]
    public class BonusStarsItem
    {
        [SerializeField] public int StarsGranted;              // Number of stars this item grants.
        [SerializeField] public string ItemID;                  // Item ID of this start
    }

    const string c_bonusStarsKey = "UserProfile/BonusStars";
    /// <summary>
    /// Only entries whose ItemID is owned add to BonusStars.
    /// </summary>
    [SerializeField] List<BonusStarsItem> m_starsItems = new List<BonusStarsItem>();                // the list of sources for extra stars
    public static event System.Action OnBonusStarsAwarded;


    /// <summary>
    /// Set to true only by UpdateItemsOwnership, and exposed as HasOwnershipData.
    /// </summary>
    bool m_ownershipUpToDate = false;
    /// <summary>
    /// The set queried by IsItemOwned: it holds the stored items plus any added by UnlockItem,
    /// which are never written to PlayerPrefs.
    /// </summary>
    HashSet<string> m_ownedItemsDatabase = new HashSet<string>();       // overall unlocked items
    /// <summary>
    /// Mirrors the OwnedItems PlayerPrefs string; GrantItem serializes it back in full.
    /// </summary>
    HashSet<string> m_ownedItemsFromProfile = new HashSet<string>();    // permanently owned items

    public static System.Action<bool> OnGameCenterAuthenticated = null;

    /// <summary>
    /// These interface members forward to the static PlayerPrefs wrappers below, so code holding
    /// the interface from GetStorageInterface reads and writes the same store.
    /// </summary>
    void IKeyStorageInterface.SetInt(string key, int value)
    {
        SetInt(key, value);
    }

    int IKeyStorageInterface.GetInt(string key, int defaultValue)
    {
        return GetInt(key, defaultValue);
    }

    void IKeyStorageInterface.SetString(string key, string value)
    {
        SetString(key, value);
    }

    string IKeyStorageInterface.GetString(string key, string defaultValue)
    {
        return GetString(key, defaultValue);
    }

    void IKeyStorageInterface.DeleteKey(string key)
    {
        DeleteKey(key);
    }

    bool IKeyStorageInterface.HasKey(string key)
    {
        return HasKey(key);
    }


    //---------- Items owning
    public static void UnlockItem(string item)
    {
        // Adds to the in-memory set only, so the unlock lasts until the next UpdateItemsOwnership
        // or ClearOwnedItems.
        Instance.m_ownedItemsDatabase.Add(item);
    }

    public static void GrantItem(string itemId)
    {
        UnlockItem(itemId);
        Instance.m_ownedItemsFromProfile.Add(itemId);

        // store
        string output = string.Empty;
        // Rewrites the whole list on each grant with a trailing separator, e.g. {a, b} becomes
        // "a;b;". HashSet order is not defined, so the stored order can vary.
        foreach (string item in Instance.m_ownedItemsFromProfile)
            output += item + ";";
        SetString("OwnedItems", output);
    }

    public static void ClearOwnedItems()
    {
        // Emptying the stored string and then reloading also drops session-only unlocks, because
        // the reload clears both sets.
        SetString("OwnedItems", string.Empty);

        // refresh
        UpdateItemsOwnership();
    }

    private static UserProfile m_instance = null;
    private static UserProfile Instance
    {
        get
        {
            if (m_instance == null)
            {
                // Loaded once from a Resources asset and kept in the static field; the assert
                // below reports when the asset is missing.
                m_instance = (Resources.Load("UserProfile/UserProfile", typeof(UserProfile)) as UserProfile);
            }

            DebugUtils.Assert(m_instance != null, "There is no user profile");
            return m_instance;
        }
    }

    static int? sm_bonusStars = null;
    public static int BonusStars
    {
        get
        {
            // Computed on first read and then cached; GrantBonusStarsItem recomputes it. Example:
            // with star items A=3 and B=5 and only A owned, the result is 3.
            if (sm_bonusStars == null)
            {
                sm_bonusStars = 0;
                for (int i = 0; i < Instance.m_starsItems.Count; ++i)
                    if (IsItemOwned(Instance.m_starsItems[i].ItemID))
                        sm_bonusStars += Instance.m_starsItems[i].StarsGranted;
            }
            return sm_bonusStars.Value;
        }
    }

    public static int GrantBonusStarsItem(string ItemID)
    {
        // An item that is already owned changes nothing and raises no event.
        if (IsItemOwned(ItemID) == false)
        {   // new item owned
            GrantItem(ItemID);

            // count all the stars from all owned items
            sm_bonusStars = 0;
            // This is a full recount rather than an increment: owning A=3 and then granting B=5
            // gives 0+3+5=8.
            for (int i = 0; i < Instance.m_starsItems.Count; ++i)
                if (IsItemOwned(Instance.m_starsItems[i].ItemID))
                    sm_bonusStars += Instance.m_starsItems[i].StarsGranted;
            ChallengeContext.MarkStarsChanged();

            if (OnBonusStarsAwarded != null)
                OnBonusStarsAwarded();
        }

        // The cache is null only when the item was already owned and BonusStars was never read; 0
        // is returned then.
        return sm_bonusStars.HasValue ? sm_bonusStars.Value : 0;
    }
    
    public static int GetBonusItemStars(string itemID)
    {   // return the total number of stars granted by the specified item
        int value = 0;
        // The first entry with this ID wins; an unlisted ID gives 0.
        BonusStarsItem extraItem = Instance.m_starsItems.Find((it) => { return it.ItemID == itemID; });
        if (extraItem != null)
            value = extraItem.StarsGranted;

        return value;
    }

    // user prefs
    static bool? sm_isLeftHanded = null;
    public static bool IsLeftHanded
    {
        get
        {
            if (!sm_isLeftHanded.HasValue)
            {
                // Read through the GetInt wrapper, the same PlayerPrefs store the other settings
                // use directly; defaults to false when unset.
                sm_isLeftHanded = (GetInt("Profile_Prefs_LeftHanded", 0) != 0);
 
            }

            return sm_isLeftHanded.Value;
        }

        set
        {
            sm_isLeftHanded = value;
            SetInt("Profile_Prefs_LeftHanded", sm_isLeftHanded.Value ? 1 : 0);
        }
    }

    static bool? sm_soundOn = null;
    public static bool IsSoundOn
    {
        get
        {
            if (!sm_soundOn.HasValue)
            {
                // Sound, music and gyro default to on (1) when no value is stored; each setter
                // updates the cache and PlayerPrefs together.
                sm_soundOn = (PlayerPrefs.GetInt("Profile_Prefs_SoundOn", 1) != 0);

            }

            return sm_soundOn.Value;
        }

        set
        {
            sm_soundOn = value;
            PlayerPrefs.SetInt("Profile_Prefs_SoundOn", sm_soundOn.Value ? 1 : 0);
        }
    }

    static bool? sm_musicOn = null;
    public static bool MuteMusicOverride = false;
    public static bool IsMusicOn
    {
        get
        {
            if (!sm_musicOn.HasValue)
            {
                sm_musicOn = (PlayerPrefs.GetInt("Profile_Prefs_MusicOn", 1) != 0);

            }

            return sm_musicOn.Value;
        }

        set
        {
            sm_musicOn = value;
            PlayerPrefs.SetInt("Profile_Prefs_MusicOn", sm_musicOn.Value ? 1 : 0);
        }
    }

    static bool? sm_gyroOn = null;
    public static bool IsGyroOn
    {
        get
        {
            if (!sm_gyroOn.HasValue)
            {
                sm_gyroOn = (PlayerPrefs.GetInt("Profile_Prefs_GyroOn", 1) != 0);
            }

            return sm_gyroOn.Value;
        }

        set
        {
            sm_gyroOn = value;
            PlayerPrefs.SetInt("Profile_Prefs_GyroOn", sm_gyroOn.Value ? 1 : 0);
        }
    }

    static bool? sm_tutorialComplete = null;
    public static bool IsTutorialComplete
    {
        get
        {
            if (!sm_tutorialComplete.HasValue)
            {
                sm_tutorialComplete = (PlayerPrefs.GetInt("Profile_Prefs_TutorialComplete", 0) != 0);
            }

            return sm_tutorialComplete.Value;
        }

        set
        {
            sm_tutorialComplete = value;
            PlayerPrefs.SetInt("Profile_Prefs_TutorialComplete", sm_tutorialComplete.Value ? 1 : 0);
        }
    }    

    static string sm_lastTeam = null;
    public static string LastTeam
    {
        get
        {
            // An empty cached value triggers a fresh read, so an unset team rereads PlayerPrefs on
            // every access.
            if (String.IsNullOrEmpty(sm_lastTeam))
            {
                sm_lastTeam = PlayerPrefs.GetString("Profile_Prefs_LastTeam", String.Empty);
            }

            return sm_lastTeam;
        }
        set 
        {
            sm_lastTeam = value;
            PlayerPrefs.SetString("Profile_Prefs_LastTeam", value);
        }
    }

    //
    static bool? sm_directControls = null;
    public static bool DirectControls
    {
        get
        {
            // if we're on iPad, direct controls are true for now
            if (Utilities.GetDeviceCategory() == Utilities.DeviceCategory.iPad)
            {
                // On iPad the stored choice is ignored, though the setter below still caches and
                // stores it.
                return true;
            }
            // But for iPhones, we'll let the user pick and store the results for later
            else
            {
                if (!sm_directControls.HasValue)
                {
                    sm_directControls = (PlayerPrefs.GetInt("Profile_Prefs_DirectControls", 0) != 0);
                }

                return sm_directControls.Value;
            } 
        }

        set
        {
            sm_directControls = value;
            PlayerPrefs.SetInt("Profile_Prefs_DirectControls", sm_directControls.Value ? 1 : 0);
        }
    } 

    public static void UpdateItemsOwnership()
    {
        // Load from profile
        string storedList = GetString("OwnedItems", string.Empty);

        // Both sets are rebuilt from storage, which discards any additions made by UnlockItem.
        Instance.m_ownedItemsDatabase.Clear();
        Instance.m_ownedItemsFromProfile.Clear();

        // Example: "a;b;" splits into "a", "b" and "", so an empty string also enters both sets;
        // an empty stored string yields just "".
        foreach (string item in storedList.Split(';'))
        {
            Instance.m_ownedItemsDatabase.Add(item);
            Instance.m_ownedItemsFromProfile.Add(item);
        }

        Instance.m_ownershipUpToDate = true;
    }
    public static void LoginToSocialPlatform()
    {
        bool signed = PlayGameServices.isSignedIn();
        // Authentication is requested when already signed in, or when not signed in and the
        // isGPGSCancelled pref is not "true". Otherwise the failure is reported at once through
        // GameCenterAuthCallback.
        if(signed)
        {
            Debug.Log("Tracer:PlayGameServices.isSignedIn(); = true");
            PlayGameServices.authenticate();
        }
        else
        {
            Debug.Log("Tracer:PlayGameServices.isSignedIn(); = false");
            String str = PlayerPrefs.GetString("isGPGSCancelled","");
            if(!(str.Equals("true")))
            {
                PlayGameServices.authenticate();
                Debug.Log("Tracer:PlayGameServices.authenticate(); user not cancelled");
            }
            else
            {
                Debug.Log("Tracer:PlayGameServices.authenticate(); user cancelled");
                GameCenterAuthCallback(false);
            }

        }
    }

    /// <summary>
    /// Logs the outcome to analytics before notifying OnGameCenterAuthenticated, which is checked
    /// for null.
    /// </summary>
    static private void GameCenterAuthCallback(bool result)
    {
        // Log to analytics
        AnalyticsManager.LogEvent<HOST_GameCenterConnection>(new HOST_GameCenterConnection()
            {
                SubID = ApplicationEventsListener.CurrentSessionID,
                Authenticated = result.ToString(),
                Model = SystemInfo.deviceModel
            });

        if (OnGameCenterAuthenticated != null)
        {
            OnGameCenterAuthenticated(result);
        }
    }

    public static bool UpdateLeaderboard(string leaderBoardId, int personalBest) {
                    // Submits only when signed in, mapping the ID through
                    // Quest.GetLeaderboardIdForGoogle; the return value tells whether a submission
                    // was made.
                    if (PlayGameServices.isSignedIn()) {        
                PlayGameServices.setAchievementToastSettings(GPGToastPlacement.Top, 50);
                PlayGameServices.submitScore(Quest.GetLeaderboardIdForGoogle(leaderBoardId),personalBest);
                Debug.Log("TracerLEaderboard:personalBest:"+ personalBest + " GP:" + Quest.GetLeaderboardIdForGoogle(leaderBoardId));
                return true;
            } else {            
                return false;
            }
    }

    public static bool HasOwnershipData
    {
        get { return Instance.m_ownershipUpToDate; }
    }

    public static bool IsItemOwned(string purchesableItemId)
    {
        // Checks the combined set, so it returns false for everything until UpdateItemsOwnership,
        // GrantItem or UnlockItem fills it.
        return Instance.m_ownedItemsDatabase.Contains(purchesableItemId);
    }

    /// <summary>
    /// Gets a value indicating whether an item is unlocked
    /// </summary>
    /// <param name="purchasableItemID">Purchasable ID of an item</param>
    /// <returns>true if unlocked, false if not</returns>
    public static bool IsUnlocked(string purchasableItemID)
    {
        Unlockable unlockable = Instance.m_unlockables.Find((u) => { return u.PurchasableItemID == purchasableItemID; });
        // This resolves to the IsUnlocked(Object) overload with the found unlockable; an unknown
        // ID returns false.
        return unlockable != null && IsUnlocked(unlockable);
    }

    /// <summary>
    /// Gets a value indicating whether an item is unlocked or has been purchased
    /// </summary>
    /// <param name="purchasableItemID">Purchasable ID of an item</param>
    /// <returns>true if unlocked, false if not</returns>
    public static bool IsUnlockedOrOwned(string purchasableItemID)
    {
        // Ownership is checked first, so purchased items skip the unlock search.
        return IsItemOwned(purchasableItemID) || IsUnlocked(purchasableItemID);
    }

    /// <summary>
    /// Determines whether the item is unlocked and owned at the same time.
    /// </summary>
    /// <returns>true if the item is owned and unlocked; otherwise, false</returns>
    /// <param name="item">Purchase item</param>
    public static bool IsUnlocked(UnityEngine.Object item)
    {
        // True if any unlockable reports this object as owned and unlocked.
        return Instance.m_unlockables.Find((u) => { return u.IsOwnedAndUnlocked(item); }) != null;
    }

    /// <summary>
    /// Gets an unlockable item purchasable through a given PurchasableItemID
    /// </summary>
    /// <param name="purchasableItemID">Purchasable item ID</param>
    /// <returns>The item, if it's defined, otherwise null</returns>
    public static Unlockable GetUnlockableForProduct(string purchasableItemID)
    {
        Unlockable unlockable = Instance.m_unlockables.Find((u) => { return u.PurchasableItemID == purchasableItemID; });
        return unlockable;
    }

    // buitin player prefs operations
    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static int GetInt(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    public static string GetString(string key, string defaultValue)
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public static IKeyStorageInterface GetStorageInterface()
    {
        // Hands out the loaded asset itself, used through its explicit interface members.
        return Instance;
    }
}
