/*
 * Quest reward that only logs the completed quest's id.
 */
using UnityEngine;

public class DemoQuestPrintQuestCompletedReward : QuestReward
{
	public override void GrantRewards(IConstUserQuest userData)
	{
		DebugUtils.LogDebug("User Completed Quest {0}", userData.QuestID);
	}
};
