/*
 * Trigger that fires once the configured quest reports Complete through the data source, which
 * must implement IQuestProgressDataSource.
 */
using UnityEngine;

[System.Serializable]
public class QuestCompleteQuestTrigger : QuestTrigger
{
	[SerializeField] Quest m_questToComplete;
	
	public override bool GetCompleted(IQuestDataSource dataSource, IConstUserQuest questData)
	{
		IQuestProgressDataSource progressSource = dataSource as IQuestProgressDataSource;

		DebugUtils.FatalAssert(progressSource != null, "Quest Progress Data Source provided is either null or is not of the correct type!");

		return progressSource.GetQuestState(m_questToComplete) == Quest.QuestState.Complete;
	}
};
