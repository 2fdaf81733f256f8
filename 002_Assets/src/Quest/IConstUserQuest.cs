// The read-only face of a user's quest progress (UserQuest).
public interface IConstUserQuest
{
	string QuestID { get; }
	Quest.QuestState State { get; }
	int GetElementProgress(int elementID);
	Quest.QuestState GetElementState(int elementID);
};
