/*
 * Counts finished, non-quit, non-tutorial runs as quest progress, and completes once the count
 * reaches the configured number.
 */
using UnityEngine;

public class FinishedChallengesRequirement : QuestCompletionRequirement
{
	[SerializeField]
	int m_requiredChalangesCount=0;

	public override bool UpdateQuestProgress(IQuestDataSource dataSource, UserQuest questData)
	{
		if (RaceContext.ChallengeFinished && !RaceContext.QuitPressed && ChallengeContext.CurrentChallenge != ChallengeContext.CurrentListOfChallenges.TutorialChallenge)
		{
			questData.AddElementProgress(this.ElementID, 1);
			return true;
		}
		return false;
	}
	
	public override bool GetCompleted(IQuestDataSource dataSource, IConstUserQuest questData)
	{
		return questData.GetElementProgress(this.ElementID) >= m_requiredChalangesCount;
	}

	public override double GetPercentageProgress (UserQuest questData)
	{
		// Percentage is uncapped: 3 of 10 gives 30, and 12 of 10 gives 120. A requirement of zero
		// falls back to the base implementation.
		if(m_requiredChalangesCount>0)	
			return ((double)questData.GetElementProgress(this.ElementID))/((double)m_requiredChalangesCount)*100;
		return base.GetPercentageProgress (questData);
	}
	
}
