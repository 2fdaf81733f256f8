// Stand-in for NGUI's SpringPosition: springs its object's local position to the target, then switches off and reports.
using System;
using UnityEngine;

public class SpringPosition : MonoBehaviour
{
    public delegate void OnFinished(SpringPosition spring);

    public Vector3 target;
    public float strength = 10f;
    public OnFinished onFinished;

    // UI time ignores Time.timeScale, as NGUI's does
    void Update()
    {
        Vector3 pos = Vector3.Lerp(transform.localPosition, target, 1f - (float)Math.Exp(-strength * Host.FrameStep));
        if ((pos - target).sqrMagnitude < 0.01f)
        {
            pos = target;
            enabled = false;
        }
        transform.localPosition = pos;
        if (!enabled && onFinished != null)
        {
            onFinished(this);
        }
    }
}
