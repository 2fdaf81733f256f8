/*
 * Shared base for triggers, requirements and rewards: it holds a serialized reference to the
 * owning Quest and an element ID, which defaults to -1.
 */
using UnityEngine;

[System.Serializable]
public abstract class QuestElement : ScriptableObject
{   
    [HideInInspector,SerializeField]
    private Quest       m_quest;
    public Quest OwningQuest { get { return m_quest; } }
	
    [SerializeField,HideInInspector]
    private int         m_uniqueID = -1;
    
    public int ElementID { get { return m_uniqueID; } }
}
