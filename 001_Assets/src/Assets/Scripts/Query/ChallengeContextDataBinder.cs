/*
 * On start, registers the challenge context as the quest data source for the two star-based
 * requirement types.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(QuestManager))]
public class ChallengeContextDataBinder : MonoBehaviour
{
	void Start()
	{
		QuestManager qm = GetComponent<QuestManager>();
		qm.RegisterDataSource(ChallengeContext.GetQuestDataSource(), new Type[]{typeof(AchieveStarsCountQuestRequirement),typeof(AchieveStarsInChallengeMode)});
	}
}
