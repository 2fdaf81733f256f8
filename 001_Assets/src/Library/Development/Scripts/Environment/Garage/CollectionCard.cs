using UnityEngine;

/// <summary>
/// A card in the collections' pull-out: it shows its collection locked or unlocked each time the pull-out opens, and a
/// tap shows the collection's frame on the podium.
/// </summary>
public class CollectionCard : MonoBehaviour
{
    [SerializeField] private Collection m_collection;
    [SerializeField] private GameObject m_lockedPanel;
    [SerializeField] private GameObject m_unlockedPanel;

    void OnEnable()
    {
        bool locked = m_collection.ViewStatus == Collection.ViewStatusLocked;
        m_lockedPanel.SetActive(locked);
        m_unlockedPanel.SetActive(!locked);
    }

    void OnClick()
    {
        PodiumViewSelector viewSelector = FindObjectOfType(typeof(PodiumViewSelector)) as PodiumViewSelector;
        viewSelector.ToCollectionView(m_collection);
    }
}
