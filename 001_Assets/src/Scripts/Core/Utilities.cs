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
}
