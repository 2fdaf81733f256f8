/*
 * Quest reward that adds a serialized amount, one by default, to the demo funds source.
 */
using UnityEngine;
using System;

[Serializable]
public class DemoQuestGiveFundsReward : QuestReward
{
	[SerializeField] private int m_fundsToGrant = 1;
	
	public override void GrantRewards(IConstUserQuest userData)
	{
		DemoQuestFundsDataSource.Instance.GiveFunds(m_fundsToGrant);
	}
};
