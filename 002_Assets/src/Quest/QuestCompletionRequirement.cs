/*
 * Defines the quest data-source and completion-requirement contracts, plus two requirements: one
 * met immediately with nothing to record, and a demo one that accumulates funds earned. Progress
 * is written only in UpdateQuestProgress, whose true result asks for a save, while GetCompleted
 * and GetPercentageProgress just read the stored value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public interface IQuestDataSource
{
	bool HasUpdated { get; }
	void ClearPerFrameData();
}

public interface IConstQuestCompletionRequirement
{
	// Returns whether the requirement needs to be re-saved to the datastore
	bool UpdateQuestProgress(IQuestDataSource dataSource, UserQuest questData);
	bool GetCompleted(IQuestDataSource dataSource, IConstUserQuest questData);
	
	bool GetCanUpdateOnActivationFrame();
	double GetPercentageProgress(IConstUserQuest questData);
};

public class AlwaysMetQuestRequirement : QuestCompletionRequirement
{
	public override bool UpdateQuestProgress(IQuestDataSource dataSource, UserQuest questData)
	{
		return false;
	}
	
	public override bool GetCompleted(IQuestDataSource dataSource, IConstUserQuest questData)
	{
		return true;
	}
};

[System.Serializable]
public class DemoQuestEarnFundsRequirement : QuestCompletionRequirement
{
	[SerializeField] int m_fundsToEarn;
	
	public override bool UpdateQuestProgress(IQuestDataSource dataSource, UserQuest questData)
	{
		DemoQuestFundsDataSource fundsSource = dataSource as DemoQuestFundsDataSource;
		
		DebugUtils.FatalAssert(fundsSource != null, "Quest funds Data Source provided is either null or is not of the correct type!");
		
		// Sum all the transactions
		int totalEarned = 0;
		Queue<int> transactions = fundsSource.Transactions;
		// Only positive entries count, e.g. transactions 5, -3 and 10 add 15 to this element's
		// stored progress.
		foreach (var transaction in transactions)
		{
			// Negatives are spent transactions
			if (transaction > 0)
			{
				totalEarned += transaction;
			}
		}
		
		// If we earned anything update progress
		if (totalEarned > 0)
		{
			questData.AddElementProgress(ElementID, totalEarned);
			return true;
		}
		return false;
	}
	
	public override bool GetCompleted(IQuestDataSource dataSource, IConstUserQuest questData)
	{
		return questData.GetElementProgress(ElementID) >= m_fundsToEarn;
	}
	
	public override bool GetCanUpdateOnActivationFrame()
	{
		return false;
	}
	
	public override double GetPercentageProgress(UserQuest questData)
	{
		// Stored progress over the target as a percentage, e.g. 30 of 120 gives 25; it is not
		// capped at 100, and a target of 0 divides by zero in doubles.
		return (double)questData.GetElementProgress(ElementID) / (double)m_fundsToEarn * 100.0;
	}
};
