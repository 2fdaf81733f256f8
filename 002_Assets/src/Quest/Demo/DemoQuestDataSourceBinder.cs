using UnityEngine;

public class DemoQuestDataSourceBinder : MonoBehaviour
{
	void Start()
	{
		// This object exists to bind our main quest data source to the quest manager.
		// Most quest systems will be data-driven from your backend, but we can do this quick hack for the demo
		QuestManager questManager = GetComponent<QuestManager>();
		// Without a QuestManager on this object, nothing is registered and no error is raised.
		if (questManager != null)
		{
			questManager.RegisterDataSource(
				DemoQuestFundsDataSource.Instance,
				typeof(DemoQuestHaveFundsTrigger),
				typeof(DemoQuestEarnFundsRequirement));
		}
	}
}
