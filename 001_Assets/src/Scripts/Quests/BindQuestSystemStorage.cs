using UnityEngine;

[RequireComponent(typeof(QuestManager))]
public class BindQuestSystemStorage : MonoBehaviour
{
    void Start()
    {
        QuestManager questManager = GetComponent<QuestManager>();
        questManager.StorageInterface = UserProfile.GetStorageInterface();
    }
}
