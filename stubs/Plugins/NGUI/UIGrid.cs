// Stand-in for NGUI's UIGrid: lays its active children out in a row or a column of equal cells.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    public Arrangement arrangement;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool sorted;

    public void Reposition()
    {
        List<Transform> children = NGUITools.ActiveChildren(transform, sorted);
        for (int i = 0; i < children.Count; i++)
        {
            float z = children[i].localPosition.z;
            children[i].localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * i, 0f, z) : new Vector3(0f, -cellHeight * i, z);
        }
        NGUITools.ContentMoved(gameObject);
    }
}
