/*
 * Base for a quest's completion condition: while the quest is Active, QuestManager calls
 * UpdateQuestProgress and then GetCompleted with the data source that changed.
 */
using System;
using UnityEngine;

[System.Serializable]
public abstract class QuestCompletionRequirement : QuestElement
{
    public abstract bool UpdateQuestProgress          (IQuestDataSource dataSource, UserQuest questData);      
    public abstract bool GetCompleted                 (IQuestDataSource dataSource, IConstUserQuest questData);
    
    /// <summary>
    /// Returning false defers this requirement past the frame its quest was triggered.
    /// </summary>
    public virtual bool GetCanUpdateOnActivationFrame() { return true; }
    
    public virtual double GetPercentageProgress(UserQuest questData)
    {
        // Without finer tracking, progress is only 0 or 100.
        return questData.State == Quest.QuestState.Complete ? 100:0;
    }
}
