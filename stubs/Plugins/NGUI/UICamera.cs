// Stand-in for NGUI's UICamera: the UI's input camera; the host's taps reach objects through Tap as NGUI's touches do.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public bool allowMultiTouch = true;

    private static GameObject s_touched;

    // the object under the touch (only while a tap holds it down)
    public static GameObject hoveredObject
    {
        get { return s_touched; }
    }

    // whether the touch is over the object (only while a tap holds it down)
    public static bool IsHighlighted(GameObject go)
    {
        return go != null && s_touched == go;
    }

    // the host's tap on an object: press, release, click; a switched-off UIButton takes no taps
    public static bool Tap(GameObject go)
    {
        UIButton button = go.GetComponent<UIButton>();
        if (button != null && !button.isEnabled)
        {
            return false;
        }
        s_touched = go;
        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        s_touched = null;
        go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        return true;
    }
}
