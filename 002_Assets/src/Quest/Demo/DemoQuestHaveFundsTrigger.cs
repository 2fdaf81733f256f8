/*
 * Quest trigger that fires once the demo funds source holds at least the serialized amount; any
 * other source type fails the assertion.
 */
using UnityEngine;
using System;

[Serializable]
public class DemoQuestHaveFundsTrigger : QuestTrigger 
{
	[SerializeField] private int m_fundsRequired;
	
	public override bool GetCompleted(IQuestDataSource dataSource, IConstUserQuest questData)
	{
		DemoQuestFundsDataSource fundsSource = dataSource as DemoQuestFundsDataSource;
		
		DebugUtils.FatalAssert(fundsSource != null, "Quest funds Data Source provided is either null or is not of the correct type!");
		
		return fundsSource.Funds >= m_fundsRequired;
	}
};
