/*
 * Quest requirement met whenever the current challenge uses the configured track, finished or not;
 * it records no progress.
 */
using UnityEngine;

public class RaceOnTrackRequirement : QuestCompletionRequirement
{
	[SerializeField]
	TrackDefinition m_track;

	public override bool UpdateQuestProgress(IQuestDataSource dataSource, UserQuest questData)
	{
		return false;
	}
	
	public override bool GetCompleted(IQuestDataSource dataSource, IConstUserQuest questData)
	{
		return m_track==ChallengeContext.CurrentChallenge.TrackToLoad;
	}
}
