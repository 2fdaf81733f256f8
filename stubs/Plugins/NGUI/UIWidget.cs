// Stand-in for NGUI's UIWidget: the base of labels, sprites and textures; keeps its colour and alpha (nothing is drawn).
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }

    // a widget's size is its scale; pixel-perfect here snaps its position to whole pixels
    public virtual void MakePixelPerfect()
    {
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3((float)Math.Round(pos.x), (float)Math.Round(pos.y), pos.z);
    }
}
