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

    // the host's tap on an object: press, release, click; a switched-off UIButton, or an object behind a collider, takes no taps
    public static bool Tap(GameObject go)
    {
        UIButton button = go.GetComponent<UIButton>();
        if ((button != null && !button.isEnabled) || IsCovered(go))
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

    // The ray of an active UI camera stops at the first collider on its layers over the object's point (e.g. the modal
    // dialogs' input blocker): one on its layers nearer than the object, or any one if the object is not on its layers.
    public static bool IsCovered(GameObject go)
    {
        Vector3 point = go.transform.position;
        foreach (UICamera ui in FindObjectsOfType<UICamera>())
        {
            Camera view = ui.GetComponent<Camera>();
            if (!ui.enabled || view == null || !view.enabled)
            {
                continue;
            }
            bool seen = (view.cullingMask & (1 << go.layer)) != 0;
            foreach (BoxCollider box in FindObjectsOfType<BoxCollider>())
            {
                Vector3 local = box.transform.InverseTransformPoint(point) - box.center;
                if (box.enabled && box.gameObject != go && (view.cullingMask & (1 << box.gameObject.layer)) != 0
                    && Mathf.Abs(local.x) <= box.size.x * 0.5f && Mathf.Abs(local.y) <= box.size.y * 0.5f
                    && (!seen || Vector3.Dot(box.transform.position - point, view.transform.forward) < 0f))
                {
                    return true;
                }
            }
        }
        return false;
    }
}
