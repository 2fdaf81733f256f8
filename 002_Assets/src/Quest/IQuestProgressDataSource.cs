// A data source that tells the state of other quests (QuestManager).
public interface IQuestProgressDataSource
{
	Quest.QuestState GetQuestState(Quest quest);
};
