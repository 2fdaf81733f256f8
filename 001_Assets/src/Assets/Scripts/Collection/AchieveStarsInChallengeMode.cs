/*
 * Quest requirement that checks saved stars across every challenge of one mode. With a positive
 * requirement, their star total must reach it; otherwise no star may remain unearned in that mode.
 */
using UnityEngine;

public class AchieveStarsInChallengeMode : QuestCompletionRequirement
{
	[SerializeField]
	Challenge.ChallengeMode m_mode;

	[SerializeField]
	int m_starsRequirements;

	bool Filter (Challenge c)
	{
		return c.Mode == m_mode;
	}

	public override bool UpdateQuestProgress(IQuestDataSource dataSource, UserQuest questData)
	{
		return false;
	}

	public override bool GetCompleted(IQuestDataSource dataSource, IConstUserQuest questData)
	{
		return m_starsRequirements>0 ? ChallengeList.QuerryStars(ChallengeContext.CurrentListOfChallenges.ChallengesQuerry(Filter))>=m_starsRequirements : 0==ChallengeList.QuerryStarsRemaining(ChallengeContext.CurrentListOfChallenges.ChallengesQuerry(Filter));
	}


}
