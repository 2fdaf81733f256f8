/*
 * Base for a quest's reward; QuestManager calls GrantRewards when the requirement check reports
 * completion.
 */
using UnityEngine;


[System.Serializable]
public abstract class QuestReward : QuestElement
{
    public abstract void GrantRewards(IConstUserQuest userData);    
}
