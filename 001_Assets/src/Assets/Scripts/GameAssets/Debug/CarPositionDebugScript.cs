/*
 * Draws a five-unit red ray upward from Position every frame.
 */
using UnityEngine;

public class CarPositionDebugScript : MonoBehaviour
{
    public Vector3 Position
    {
        get;
        set;
    }

    private void LateUpdate()
    {
        Debug.DrawRay(Position, Vector3.up * 5, Color.red);
    }
}
