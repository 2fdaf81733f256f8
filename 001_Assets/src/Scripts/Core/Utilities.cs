using UnityEngine;

/// <summary>
/// Small scene and device helpers.
/// </summary>
public static class Utilities
{
    public enum DeviceCategory
    {
        iPhone,
        iPad,
    }

    /// <summary>Tablets (iPad) and phones (everything else) lay the controls out differently.</summary>
    public static DeviceCategory GetDeviceCategory()
    {
        return SystemInfo.deviceModel.StartsWith("iPad") ? DeviceCategory.iPad : DeviceCategory.iPhone;
    }

    /// <summary>The screen's width in NGUI units: the UI is laid out for a screen 768 units high.</summary>
    public static float NGUIWidth
    {
        get { return 768f * Screen.width / Screen.height; }
    }

    /// <summary>The nearest component of the type on the transform or on one of its parents.</summary>
    public static Component FindAncestor(Transform t, System.Type type)
    {
        for (; t != null; t = t.parent)
        {
            Component found = t.GetComponent(type);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>Whether the touch (or mouse) is over an NGUI widget, which takes it before the 3D view.</summary>
    public static bool IsTouchingNGUIElement()
    {
        return UICamera.hoveredObject != null;
    }

    public static void SetLayerRecursively(GameObject root, int layer)
    {
        root.layer = layer;
        foreach (Transform child in root.transform)
        {
            SetLayerRecursively(child.gameObject, layer);
        }
    }

    /// <summary>Puts a made object under an NGUI parent, keeping its local pose and taking the parent's layer.</summary>
    public static GameObject AddNGUIChildNonPrefab(GameObject parent, GameObject child)
    {
        child.transform.parent = parent.transform;
        child.transform.localPosition = Vector3.zero;
        child.transform.localRotation = Quaternion.identity;
        child.transform.localScale = Vector3.one;
        SetLayerRecursively(child, parent.layer);
        return child;
    }

    /// <summary>Moves a draggable panel's content to the position at once; its clip window stays where it is on screen.</summary>
    public static void JumpTo(UIDraggablePanel dragPanel, Vector3 position)
    {
        Vector3 offset = position - dragPanel.transform.localPosition;
        dragPanel.transform.localPosition = position;
        Vector4 clip = dragPanel.panel.clipRange;
        clip.x -= offset.x;
        clip.y -= offset.y;
        dragPanel.panel.clipRange = clip;
    }

    /// <summary>Centres an item of the panel's grid at once.</summary>
    public static void Reset(UIDraggablePanel dragPanel, UIGrid grid, Transform item)
    {
        JumpTo(dragPanel, CentredPosition(dragPanel, item));
    }

    /// <summary>Springs the panel until an item of its grid is centred, then calls onFinished.</summary>
    public static void ScrollTo(UIDraggablePanel dragPanel, UIGrid grid, Transform item, SpringPanel.OnFinished onFinished, float strength)
    {
        SpringPanel.Begin(dragPanel.gameObject, CentredPosition(dragPanel, item), strength).onFinished = onFinished;
    }

    private static Vector3 CentredPosition(UIDraggablePanel dragPanel, Transform item)
    {
        Vector4 clip = dragPanel.panel.clipRange;
        Vector3 offset = dragPanel.transform.InverseTransformPoint(item.position) - new Vector3(clip.x, clip.y, 0f);
        offset.z = 0f;
        return dragPanel.transform.localPosition - Vector3.Scale(offset, dragPanel.scale);
    }
}
