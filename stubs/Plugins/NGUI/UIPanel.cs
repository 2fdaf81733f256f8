// Stand-in for NGUI's UIPanel: keeps its alpha and clipping (centre x, y and size z, w in its own space).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
    public Vector4 clipRange;
    public Vector2 clipSoftness;
}
