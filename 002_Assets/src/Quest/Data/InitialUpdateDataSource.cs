/*
 * Registers itself with the sibling QuestManager as the source for always-active triggers and
 * always-met requirements, reporting updated only until its first ClearPerFrameData.
 */
using UnityEngine;

[RequireComponent(typeof(QuestManager))]
public class InitialUpdateDataSource : MonoBehaviour, IQuestDataSource
{
	void IQuestDataSource.ClearPerFrameData()
	{
		m_hasUpdated = false;
	}
	
	bool IQuestDataSource.HasUpdated { get { return m_hasUpdated; } }
	
	void Start()
	{
		QuestManager questManager = GetComponent<QuestManager>();
		questManager.RegisterDataSource(this, typeof(AlwaysActiveTrigger), typeof(AlwaysMetQuestRequirement));
	}
	
	bool m_hasUpdated = true;
};
