/*
 * Adds the overtakes from each finished run, quit or not, to quest progress, and completes once
 * the total reaches the requirement.
 */
using UnityEngine;

public class OvertakeCountRequirement : QuestCompletionRequirement
{
	[SerializeField]
	int m_requiredOvertakesCount;
	
	public override bool UpdateQuestProgress(IQuestDataSource dataSource, UserQuest questData)
	{
		if (RaceContext.ChallengeFinished)
		{
			// Example: runs with 4 and then 7 overtakes store 11, which completes a requirement of
			// 10.
			questData.AddElementProgress(this.ElementID, RaceContext.OvertakesCount);
			return true;
		}
		return false;
	}
	
	public override bool GetCompleted(IQuestDataSource dataSource, IConstUserQuest questData)
	{
		return questData.GetElementProgress(this.ElementID) >= m_requiredOvertakesCount;
	}

	public override double GetPercentageProgress (UserQuest questData)
	{
		// Percentage of the requirement, not capped at 100; a requirement of zero falls back to
		// the base implementation.
		if(m_requiredOvertakesCount>0)	
			return ((double)questData.GetElementProgress(this.ElementID))/((double)m_requiredOvertakesCount)*100;
		return base.GetPercentageProgress (questData);
	}
}
