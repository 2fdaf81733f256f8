// Stand-in for NGUI's NGUITools: hierarchy helpers, and the layout helpers that the stand-in's grids and panels share.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class NGUITools
{
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
        {
            T found = t.GetComponent<T>();
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    // activating wakes the whole hierarchy under the object; deactivating switches off the object alone
    public static void SetActive(GameObject go, bool state)
    {
        go.SetActive(state);
        if (state)
        {
            foreach (Transform child in go.transform)
            {
                SetActive(child.gameObject, true);
            }
        }
    }

    public static void SetActiveSelf(GameObject go, bool state)
    {
        go.SetActive(state);
    }

    internal static List<Transform> ActiveChildren(Transform parent, bool sorted)
    {
        List<Transform> children = parent.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToList();
        return sorted ? children.OrderBy(t => t.name, StringComparer.Ordinal).ToList() : children;
    }

    // the box that the widgets under content cover, in the space of relativeTo (a widget is a unit square times its scale)
    internal static Bounds WidgetBounds(Transform relativeTo, Transform content)
    {
        Bounds bounds = new Bounds(relativeTo.InverseTransformPoint(content.position), Vector3.zero);
        bool first = true;
        foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>())
        {
            Vector3 lo = relativeTo.InverseTransformPoint(w.transform.TransformPoint(new Vector3(-0.5f, -0.5f, 0f)));
            Vector3 hi = relativeTo.InverseTransformPoint(w.transform.TransformPoint(new Vector3(0.5f, 0.5f, 0f)));
            if (first)
            {
                bounds = new Bounds(lo, Vector3.zero);
                first = false;
            }
            bounds.Encapsulate(lo);
            bounds.Encapsulate(hi);
        }
        return bounds;
    }

    // tells the draggable panel above a re-laid-out grid or table that its content has moved
    internal static void ContentMoved(GameObject go)
    {
        UIDraggablePanel drag = FindInParents<UIDraggablePanel>(go);
        if (drag != null)
        {
            drag.UpdateScrollbars(true);
        }
    }
}
