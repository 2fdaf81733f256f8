/*
 * Static hub for the challenge in play. It holds the current challenge instance, team and track,
 * and writes personal bests and stars through to the current challenge. It also acts as the quest
 * data source: star changes raise its HasUpdated flag, and ClearPerFrameData clears it.
 */
using Master.Operations;
using UnityEngine;
using System;

public class ChallengeContext : ScriptableObject, IQuestDataSource
{
	[SerializeField]
	ChallengeList m_challengeList;
	
	static ChallengeContext sm_instance;
	
	public static SceneBundleProxy CurrentTrack { get; set; }
	public static Challenge.Instance CurrentChallengeInstance;
	public static bool TrackLoadRequired = true;
	
	void IQuestDataSource.ClearPerFrameData()
	{
		sm_hasUpdated = false;
	}

	bool IQuestDataSource.HasUpdated {
		get {
			return sm_hasUpdated;
		}
	}

	/// <summary>
	/// Loaded from Resources on first use and cached; a missing asset trips a fatal assert.
	/// </summary>
	static ChallengeContext Instance
	{
		get
		{
			if(sm_instance == null)
				sm_instance = Resources.Load("ChallengeContext/ChallengeContext", typeof(ChallengeContext)) as ChallengeContext;
			DebugUtils.FatalAssert(sm_instance != null, "Can't get ChallengeContext instance!");
			return sm_instance;
		}
	}


	public static Challenge CurrentChallenge
	{
		get
		{
			return CurrentChallengeInstance != null ? CurrentChallengeInstance.Challenge : null;
		}
		// Every assignment builds a new Instance, even for the same challenge, which drops any
		// GhostMap entries; null clears it.
		set
		{
			CurrentChallengeInstance = null;
			if(value != null)
			{
				CurrentChallengeInstance = value.CreateChallengeInstance();
			}
		}
	}
	
	static LicensedTeamAsset m_currentTeam;
	public static Action<LicensedTeamAsset> OnTeamChange;
	static bool sm_hasUpdated;

	public static LicensedTeamAsset CurrentTeam {
		get {
			return m_currentTeam;
		}
		// Acts only on an actual change: it stores the team name as LastTeam and notifies
		// OnTeamChange.
		set {
			if (m_currentTeam != value) {
				m_currentTeam = value;
				UserProfile.LastTeam = m_currentTeam.NameID;
				if (OnTeamChange != null) {
					OnTeamChange (value);
				}
			}
		}
	}

	public static bool UpdatePersonalBest(RaceResult newValue)
	{
		return CurrentChallenge.UpdatePersonalBest(newValue);
	}

	[SerializeField]
	public string m_starsLeaderboard = "F1_LB_Stars";

	/// <summary>
	/// Stores the run's stars when they beat the saved count or none are saved; for example, saved
	/// 2 and new 1 returns false. Only a positive value posts the all-star total to the
	/// leaderboard.
	/// </summary>
	public static bool UpdateStars(int newValue)
	{
		if (CurrentChallenge.SavedStars < newValue || !CurrentChallenge.HasSavedStars())
		{
			CurrentChallenge.SavedStars = newValue;
			sm_hasUpdated = true;
			if( newValue > 0 )
			{
				UserProfile.UpdateLeaderboard(Instance.m_starsLeaderboard, Instance.m_challengeList.QuerryAllStars());
			}
			return true;
		}
		return false;
	}
	public static void MarkStarsChanged()
	{
		UserProfile.UpdateLeaderboard(Instance.m_starsLeaderboard, Instance.m_challengeList.QuerryAllStars());
		sm_hasUpdated = true;
	}

	public static ChallengeList CurrentListOfChallenges
	{
		get { return Instance.m_challengeList; }
	}

	public static IQuestDataSource GetQuestDataSource ()
	{
		return Instance;
	}
}
