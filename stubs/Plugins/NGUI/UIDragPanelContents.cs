// Stand-in for NGUI's UIDragPanelContents: names the draggable panel that drags on this object would scroll.
using UnityEngine;

public class UIDragPanelContents : MonoBehaviour
{
    public UIDraggablePanel draggablePanel;
}
