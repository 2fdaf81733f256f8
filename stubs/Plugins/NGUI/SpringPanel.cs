// Stand-in for NGUI's SpringPanel: springs a draggable panel's content to a position, keeping the clip window still.
using System;
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target;
    public float strength = 10f;
    public OnFinished onFinished;

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null)
        {
            sp = go.AddComponent<SpringPanel>();
        }
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }

    // UI time ignores Time.timeScale, as NGUI's does
    void Update()
    {
        Vector3 before = transform.localPosition;
        Vector3 after = Vector3.Lerp(before, target, 1f - (float)Math.Exp(-strength * Host.FrameStep));
        if ((after - target).sqrMagnitude < 0.01f)
        {
            after = target;
            enabled = false;
        }
        GetComponent<UIDraggablePanel>().MoveRelative(after - before);
        if (!enabled && onFinished != null)
        {
            onFinished();
        }
    }
}
