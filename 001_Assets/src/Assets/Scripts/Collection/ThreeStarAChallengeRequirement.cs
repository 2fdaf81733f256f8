/*
 * Quest requirement met right after a finished run that earned all three stars, on any challenge
 * other than the list's tutorial.
 */
using UnityEngine;

public class ThreeStarAChallengeRequirement : QuestCompletionRequirement
{
	public override bool UpdateQuestProgress(IQuestDataSource dataSource, UserQuest questData)
	{
		return false;
	}

	public override bool GetCompleted(IQuestDataSource dataSource, IConstUserQuest questData)
	{
		return RaceContext.ChallengeFinished && RaceContext.StarsThisRun==Challenge.StarsPerChallenge && ChallengeContext.CurrentChallenge != ChallengeContext.CurrentListOfChallenges.TutorialChallenge;
	}
}
