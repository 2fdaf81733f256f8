/*
 * Gives the sibling quest manager the user profile's storage interface during Awake, before any
 * Start callbacks run.
 */
using UnityEngine;

[RequireComponent(typeof(QuestManager))]
public class BindQuestSystemStorage : MonoBehaviour
{
    void Awake()
    {
        QuestManager questManager = GetComponent<QuestManager>();
        questManager.StorageInterface = UserProfile.GetStorageInterface();
    }
}
