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
