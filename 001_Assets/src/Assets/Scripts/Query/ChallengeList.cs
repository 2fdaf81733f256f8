/*
 * Asset listing the challenges plus a tutorial challenge. Its queries sum saved stars, remaining
 * stars and fully starred challenges, globally or per team, and pick the next challenge to play.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ChallengeList : ScriptableObject
{
	public Challenge TutorialChallenge;
    public Challenge[] Challenges;
	/// <summary>
	/// When set, GetNextChallenge returns whatever this returns instead of searching.
	/// </summary>
	public Func<Challenge, Challenge> GetChallengeFunctor;

	/// <summary>
	/// Lazy iterators: the filter runs each time the result is enumerated, so a caller that
	/// enumerates twice scans twice.
	/// </summary>
	public IEnumerable<Challenge> TeamChallengesQuerry(LicensedTeamAsset team)
	{
		for(int i = 0; i < Challenges.Length; i++)
		{
			if(Challenges[i].PlayerTeam == team)
				yield return Challenges[i];
		}
	}

	public IEnumerable<Challenge> ChallengesQuerry(Func<Challenge, bool> predicat)
	{
		for(int i = 0; i < Challenges.Length; i++)
		{
			if(predicat(Challenges[i]))
				yield return Challenges[i];
		}
	}

	public int QueryCompletedChallenges()
	{
		return QueryCompletedChallenges(Challenges);
	}

	public int QueryTeamCompletedChallenges(LicensedTeamAsset team)
	{
		return QueryCompletedChallenges(TeamChallengesQuerry(team));
	}

	/// <summary>
	/// Counts only challenges whose saved stars equal StarsPerChallenge.
	/// </summary>
	public int QueryCompletedChallenges(IEnumerable<Challenge> challenges)
	{
		int completedChallenges = 0;
		foreach( Challenge challenge in challenges )
		{
			if( challenge.SavedStars == Challenge.StarsPerChallenge )
			{
				++completedChallenges;
			}
		}

		return completedChallenges;
	}

	public int QuerryTeamStars(LicensedTeamAsset team)
	{
		return QuerryStars(TeamChallengesQuerry(team));
	}

    public int QuerryTeamStarsRemaining(LicensedTeamAsset team)
    {
        return QuerryStarsRemaining(TeamChallengesQuerry(team));
    }

    public static int QuerryStars(IEnumerable<Challenge> teamChallenges)
	{
		int foo = 0;
		foreach(Challenge c in teamChallenges)
			foo += c.SavedStars;
		return foo;
	}

	/// <summary>
	/// Each challenge adds its goal count minus its saved stars: 3 goals with 1 saved star add 2.
	/// </summary>
	public static int QuerryStarsRemaining(IEnumerable<Challenge> teamChallenges)
	{
		int foo = 0;
		foreach(Challenge c in teamChallenges)
			foo += c.Goals.Count - c.SavedStars;
		return foo;
	}


    public int QuerryAllStarsNoBonus()
	{
		int foo = 0;
		for (int i = 0; i < Challenges.Length; i++)
			foo += Challenges[i].SavedStars;
		return foo;
	}

    public int QuerryAllRemainingStars()
    {
        int remainingStars = 0;
        for (int i = 0; i < Challenges.Length; ++i )
        {
            remainingStars += Challenges[i].Goals.Count - Challenges[i].SavedStars;
        }

        return remainingStars;
    }

    /// <summary>
    /// Profile bonus stars plus the tutorial's saved stars; QuerryAllStars adds this to the
    /// Challenges total.
    /// </summary>
    public int QueryBonusStars()
    {
        int bonusStars = UserProfile.BonusStars;
        if(TutorialChallenge != null)
        {
            bonusStars += TutorialChallenge.SavedStars;
        }

        return bonusStars;
    }

	public int QuerryAllStars()
	{
		return QuerryAllStarsNoBonus() + QueryBonusStars();
	}
	
	/// <summary>
	/// Without a functor, picks from the current challenge's team the unlocked challenge with the
	/// smallest Order above the current one. For example, orders 2, 5 and 4 after current 1, with 2
	/// locked, give 4. Returns null if none qualifies.
	/// </summary>
	public Challenge GetNextChallenge(Challenge currentChallenge)
	{
		if(GetChallengeFunctor != null)
		{
			return GetChallengeFunctor(currentChallenge);
		}
		else
		{
			IEnumerable<Challenge> teamChallenges = TeamChallengesQuerry(currentChallenge.PlayerTeam);
			int allStars = QuerryAllStars();
			int teamStars = ChallengeList.QuerryStars(teamChallenges);

			Challenge bestChallenge = null;
			foreach(Challenge c in teamChallenges)
			{
				if(c.Order > currentChallenge.Order && c.IsUnlocked(allStars, teamStars))
				{
					if(bestChallenge == null || c.Order < bestChallenge.Order)
					{
						bestChallenge = c;
					}
				}
			}
			return bestChallenge;
		}
	}
}
