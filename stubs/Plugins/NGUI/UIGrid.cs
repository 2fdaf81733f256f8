// Stand-in for NGUI's UIGrid: lays its active children out in a row of equal cells.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool sorted;

    public void Reposition()
    {
        List<Transform> children = NGUITools.ActiveChildren(transform, sorted);
        for (int i = 0; i < children.Count; i++)
        {
            float z = children[i].localPosition.z;
            children[i].localPosition = new Vector3(cellWidth * i, 0f, z);
        }
        NGUITools.ContentMoved(gameObject);
    }
}
