/*
 * Quest requirement met right after a historic challenge (one with an event date) is finished
 * without quitting, once every historic challenge has a recorded best result.
 */
using UnityEngine;

public class CompeteInHistoricChallengesRequirement : QuestCompletionRequirement
{
	public override bool UpdateQuestProgress(IQuestDataSource dataSource, UserQuest questData)
	{
		return false;
	}

	bool Filter (Challenge c)
	{
		return !string.IsNullOrEmpty(c.EventDate);
	}

	public override bool GetCompleted(IQuestDataSource dataSource, IConstUserQuest questData)
	{
		if(RaceContext.ChallengeFinished && !RaceContext.QuitPressed && Filter(ChallengeContext.CurrentChallenge))
		{
			foreach(Challenge challenge in ChallengeContext.CurrentListOfChallenges.ChallengesQuerry(Filter))
			{
				// Any historic challenge with no stored best fails the whole check.
				if(!challenge.HasBeenCompleted)
				{
					return false;
				}
			}
			return true;
		}
		else
		{
			return false;
		}
	}


}
