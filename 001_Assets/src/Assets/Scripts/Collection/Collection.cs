/*
 * Scriptable asset for one collectible entry. It holds star thresholds for unlocking and keeps a
 * view status in the user profile, under a key built from its name and team.
 */
using UnityEngine;

public class Collection : ScriptableObject
{
	public const int ViewStatusLocked = -1;
	public const int ViewStatusNew = 0;
	public const int ViewStatusSeen = 1;

	public enum Category
	{
		Components,
		Teams, 
		Tracks
	}

	public string NameID;
	public int GlobalStarsRequirement;
	public int TeamStarsRequirement;
	public LicensedTeamAsset LicensedTeam;
	public TrackDefinition Track;
	public PrefabResource ModelResource;
	public TextureResource TextureToLoad;
	public int DriverID;
	public bool CareerInfo;

	public string CollectionID
	{
		get
		{
			return NameID;
		}
	}

	/// <summary>
	/// The key is the name plus the team name, or "common" when there is no team. For example,
	/// NameID "x" with no team gives "collections/x_common".
	/// </summary>
	public string UserProfileKey
	{
		get
		{
			return string.Format("collections/{0}_{1}", NameID, LicensedTeam != null ? LicensedTeam.NameID : "common");
		}
	}

	public string TitleID
	{
		get
		{
			return "id_" + NameID + "_title";
		}
	}

	public string IconID
	{
		get
		{
			return "id_" + NameID + "_icon";
		}
	}


	public int ViewStatus
	{
		get
		{
			// An absent key reads as ViewStatusLocked (-1).
			return UserProfile.GetInt(UserProfileKey, ViewStatusLocked);
		}
	}

	public LicensedTeamAsset.Driver Driver
	{
		get
		{
			// DriverID is one-based, with 0 meaning no driver: DriverID 2 returns Drivers[1].
			if(DriverID > 0 && LicensedTeam != null)
			{
				return LicensedTeam.Drivers[DriverID-1];
			}
			return null;
		}
	}

	public bool IsUnlocked(int allStars, int teamStars)
	{
		// Both star thresholds must be met, or the profile must hold an explicit unlock.
		return (GlobalStarsRequirement <= allStars && TeamStarsRequirement <= teamStars) || UserProfile.IsUnlocked(this);
	}
	
	public bool IsUnlockedByStars(int allStars, int teamStars)
	{
		return GlobalStarsRequirement <= allStars && TeamStarsRequirement <= teamStars;
	}

	public GameObject GetModel()
	{
		return ModelResource.Instantiate();
	}

	public void SetViewStatus(int viewStatus)
	{
		// A negative status deletes the key, so ViewStatus reads it back as locked.
		if(viewStatus >= 0)
		{
			UserProfile.SetInt(UserProfileKey, viewStatus);
		}
		else
		{
			UserProfile.DeleteKey(UserProfileKey);
		}
	}
}
