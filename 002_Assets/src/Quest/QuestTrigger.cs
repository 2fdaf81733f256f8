/*
 * Trigger contract, plus a trigger that reports completed on every check regardless of source or
 * quest data.
 */
using UnityEngine;

public interface IConstQuestTrigger
{
	bool GetCompleted(IQuestDataSource dataSource, IConstUserQuest questData);
};

public class AlwaysActiveTrigger : QuestTrigger
{
	public override bool GetCompleted(IQuestDataSource dataSource, IConstUserQuest questData)
	{
		return true;
	}
};
