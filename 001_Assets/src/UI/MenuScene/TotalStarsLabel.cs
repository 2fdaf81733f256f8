/*
 * Shows stars earned against stars available as "current / available", either for the current team
 * or across all challenges. Update repopulates whenever the current team changes, and in the
 * all-challenges mode bonus star awards also trigger a refresh.
 */
using UnityEngine;
using System.Linq;

[RequireComponent(typeof(UILabel))]
public class TotalStarsLabel : MonoBehaviour 
{
	[SerializeField]
	private bool m_getTeamStarsTotal = false;

	private LicensedTeamAsset m_currentTeam;

	// Use this for initialization
	void Start() 
	{
		if ( m_getTeamStarsTotal == false )
		{
			UserProfile.OnBonusStarsAwarded += OnBonusStarsUpdated;
		}
	}

	void OnDestroy()
	{
		if ( m_getTeamStarsTotal == false )
		{
			UserProfile.OnBonusStarsAwarded -= OnBonusStarsUpdated;
		}
	}
	
	void OnBonusStarsUpdated()
	{
		Populate();
	}

	public void Populate()
	{
		UILabel label = GetComponent<UILabel>();

		int available = 0;
		int current = 0;

		if ( m_getTeamStarsTotal )
		{
			var challenges = ChallengeContext.CurrentListOfChallenges.TeamChallengesQuerry( m_currentTeam );
			// Three stars per challenge, so a team with 5 challenges shows e.g. "7 / 15".
			available = challenges.Count() * 3;
			current = ChallengeContext.CurrentListOfChallenges.QuerryTeamStars( m_currentTeam );
		}
		else
		{
			// Bonus stars add to the three-per-challenge total: 20 challenges and 4 bonus stars
			// give 64.
			available = ChallengeContext.CurrentListOfChallenges.Challenges.Length * 3 + ChallengeContext.CurrentListOfChallenges.QueryBonusStars();
			current = ChallengeContext.CurrentListOfChallenges.QuerryAllStars();
		}

		label.text = string.Format("{0} / {1}", current, available);	
	}

	void Update()
	{
		if ( m_currentTeam != ChallengeContext.CurrentTeam )
		{
			m_currentTeam = ChallengeContext.CurrentTeam;
			Populate();
		}
	}
}
