// Stand-in for NGUI's UIStretch: stretches an object to the screen (only its Style names are used).
using UnityEngine;

public class UIStretch : MonoBehaviour
{
    public enum Style
    {
        None,
        Horizontal,
        Vertical,
        Both,
    }
}
