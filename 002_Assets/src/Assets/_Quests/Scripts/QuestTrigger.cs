/*
 * Base for a quest's start condition, which QuestManager polls while the quest is Inactive.
 */
using System;
using UnityEngine;

[System.Serializable]
public abstract class QuestTrigger : QuestElement
{
    public abstract bool GetCompleted(IQuestDataSource dataSource, IConstUserQuest questData);
}
