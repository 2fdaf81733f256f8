/*
 * Contract for a reward granted with read-only access to the user's quest record.
 */
using UnityEngine;

public interface IConstQuestReward
{
	void GrantRewards(IConstUserQuest userData);
};
