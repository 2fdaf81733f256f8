// Stand-in for NGUI's UITable: lays its active children out left to right and top down, each as big as its widgets.
using UnityEngine;

public class UITable : MonoBehaviour
{
    // children per row; 0 puts them all in one row
    public int columns;
    public Vector2 padding;
    public bool sorted;

    public void Reposition()
    {
        float x = 0f;
        float y = 0f;
        float rowHeight = 0f;
        int column = 0;
        foreach (Transform child in NGUITools.ActiveChildren(transform, sorted))
        {
            Bounds b = NGUITools.WidgetBounds(child, child);
            Vector3 size = Vector3.Scale(b.max - b.min, child.localScale);
            child.localPosition = new Vector3(x + padding.x - b.min.x * child.localScale.x, y - padding.y - b.max.y * child.localScale.y, child.localPosition.z);
            x += size.x + padding.x * 2f;
            rowHeight = Mathf.Max(rowHeight, size.y + padding.y * 2f);
            if (columns > 0 && ++column >= columns)
            {
                column = 0;
                x = 0f;
                y -= rowHeight;
                rowHeight = 0f;
            }
        }
        NGUITools.ContentMoved(gameObject);
    }
}
