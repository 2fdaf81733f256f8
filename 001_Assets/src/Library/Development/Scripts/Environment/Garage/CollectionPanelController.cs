using UnityEngine;

/// <summary>
/// The collections' pull-out in the garage: its tab is shown (closed) or hidden with the rest of the menus, and the
/// toggle panel is the one whose closing ends the collection view.
/// </summary>
public class CollectionPanelController : MonoBehaviour
{
    [SerializeField] private UIPulloutPanel m_currentPullout;
    [SerializeField] private UIPulloutPanel m_togglePanel;

    public UIPulloutPanel CurrentPullout
    {
        get { return m_currentPullout; }
    }

    public UIPulloutPanel TogglePanel
    {
        get { return m_togglePanel; }
    }

    public void Show()
    {
        m_currentPullout.Show();
    }

    public void Hide()
    {
        m_currentPullout.Hide();
    }
}
