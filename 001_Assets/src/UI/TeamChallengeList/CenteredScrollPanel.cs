using UnityEngine;

/// <summary>
/// A draggable panel whose items snap to its middle: once items are added or moved, their bounds are measured again
/// and the item nearest the middle is centred.
/// </summary>
[RequireComponent(typeof(UIDraggablePanel))]
public class CenteredScrollPanel : MonoBehaviour
{
    public void RefreshItems()
    {
        GetComponent<UIDraggablePanel>().UpdateScrollbars(true);
        UICenterOnChild centerOnChild = GetComponentInChildren<UICenterOnChild>();
        if (centerOnChild != null)
        {
            centerOnChild.Recenter();
        }
    }
}
