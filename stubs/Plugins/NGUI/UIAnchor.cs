// Stand-in for NGUI's UIAnchor: sticks an object to a side of the screen (only its Side names are used).
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
    public enum Side
    {
        BottomLeft,
        Left,
        TopLeft,
        Top,
        TopRight,
        Right,
        BottomRight,
        Bottom,
        Center,
    }
}
