// Stand-in for the MotionBlur image effect of Unity's Standard Assets: keeps its blur amount; nothing is rendered.
using UnityEngine;

public class MotionBlur : MonoBehaviour
{
    public float blurAmount;
}
