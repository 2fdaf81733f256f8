/*
 * On Start, registers the race context's quest data source with the sibling quest manager, linking
 * the six listed requirement types to that source.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(QuestManager))]
public class RaceContextQuestDataSourceBinder : MonoBehaviour
{
    void Start()
    {
        QuestManager questManager = GetComponent<QuestManager>();

        questManager.RegisterDataSource(RaceContext.GetQuestDataSource(), new Type[] 
        { 
            typeof(ThreeStarAChallengeRequirement), 
            typeof(OvertakeCountRequirement), 
            typeof(FinishedChallengesRequirement), 
            typeof(RaceOnTrackRequirement), 
            typeof(BeatTimeOnTrackRequirement), 
            typeof(CompeteInHistoricChallengesRequirement)
        });
    }
}
