using UnityEngine;

/// <summary>
/// A card in the collections' pull-out: it shows its collection locked or unlocked each time the pull-out opens; a
/// tap shows the collection's frame on the podium, until the pull-out closes.
/// </summary>
public class CollectionCard : MonoBehaviour
{
    [SerializeField] private Collection m_collection;
    [SerializeField] private GameObject m_lockedPanel;
    [SerializeField] private GameObject m_unlockedPanel;

    private PodiumViewSelector m_viewSelector;

    void OnEnable()
    {
        bool locked = m_collection.ViewStatus == Collection.ViewStatusLocked;
        m_lockedPanel.SetActive(locked);
        m_unlockedPanel.SetActive(!locked);
    }

    void OnClick()
    {
        m_viewSelector = FindObjectOfType(typeof(PodiumViewSelector)) as PodiumViewSelector;
        m_viewSelector.ToCollectionView(m_collection);

        UIPulloutPanel pullout = NGUITools.FindInParents<UIPulloutPanel>(gameObject);
        pullout.DidCloseEvent -= OnPulloutClosed;
        pullout.DidCloseEvent += OnPulloutClosed;
    }

    private void OnPulloutClosed(UIPulloutPanel sender)
    {
        sender.DidCloseEvent -= OnPulloutClosed;
        m_viewSelector.ToDefaultView();
    }
}
