/*
 * Quest requirement met right after a time-trial run on the configured track is finished without
 * quitting, if that challenge's stored best is under the limit.
 */
using UnityEngine;

public class BeatTimeOnTrackRequirement : QuestCompletionRequirement
{
	[SerializeField]
	TrackDefinition m_track;

	[SerializeField]
	int m_timeToBeat;

	bool Filter (Challenge c)
	{
		return c.Mode == Challenge.ChallengeMode.TimeTrial && c.TrackToLoad == m_track;
	}

	public override bool UpdateQuestProgress(IQuestDataSource dataSource, UserQuest questData)
	{
		return false;
	}

	public override bool GetCompleted(IQuestDataSource dataSource, IConstUserQuest questData)
	{
		// BestGoal reads int.MaxValue when nothing is recorded, so an unrecorded challenge never
		// passes.
		return RaceContext.ChallengeFinished && !RaceContext.QuitPressed && Filter (ChallengeContext.CurrentChallenge) && ChallengeContext.CurrentChallenge.BestGoal < m_timeToBeat;
	}
}
