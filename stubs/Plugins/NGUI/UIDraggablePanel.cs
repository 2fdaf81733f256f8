// Stand-in for NGUI's UIDraggablePanel: scrolls the content of its clipped panel (there is no drag input, only the calls).
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
    public delegate void OnDragFinished();

    // the axes along which the content scrolls
    public Vector3 scale = new Vector3(1f, 0f, 0f);
    public OnDragFinished onDragFinished;

    protected Bounds mBounds;
    protected bool mCalculatedBounds;

    public UIPanel panel
    {
        get { return GetComponent<UIPanel>(); }
    }

    // the box the content covers, in the panel's own space
    public virtual Bounds bounds
    {
        get
        {
            if (!mCalculatedBounds)
            {
                mCalculatedBounds = true;
                mBounds = NGUITools.WidgetBounds(transform, transform);
            }
            return mBounds;
        }
    }

    // 0..1 along each axis: 0 shows the left / top end of the content, 1 the right / bottom end
    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        Vector4 clip = panel.clipRange;
        Bounds b = bounds;
        float cx = Mathf.Lerp(b.min.x + clip.z * 0.5f, b.max.x - clip.z * 0.5f, x);
        float cy = Mathf.Lerp(b.max.y - clip.w * 0.5f, b.min.y + clip.w * 0.5f, y);
        MoveRelative(new Vector3(clip.x - cx, clip.y - cy, 0f));
    }

    // moves the content back so that it fills the clip window (or sits wholly inside it when smaller)
    public void RestrictWithinBounds(bool instant)
    {
        Vector4 clip = panel.clipRange;
        Bounds b = bounds;
        Vector3 offset = new Vector3(
            Constrain(clip.x - clip.z * 0.5f - b.min.x, clip.x + clip.z * 0.5f - b.max.x),
            Constrain(clip.y - clip.w * 0.5f - b.min.y, clip.y + clip.w * 0.5f - b.max.y), 0f);
        if (instant)
        {
            MoveRelative(offset);
        }
        else
        {
            SpringPanel.Begin(gameObject, transform.localPosition + Vector3.Scale(offset, scale), 13f);
        }
    }

    public void UpdateScrollbars(bool recalculateBounds)
    {
        if (recalculateBounds)
        {
            mCalculatedBounds = false;
        }
    }

    public void ResetPosition()
    {
        mCalculatedBounds = false;
        SetDragAmount(0f, 0f, false);
    }

    // moves the content along the scrolling axes; the clip window moves back so that it stays where it is on screen
    internal void MoveRelative(Vector3 relative)
    {
        relative = Vector3.Scale(relative, scale);
        transform.localPosition += relative;
        Vector4 clip = panel.clipRange;
        clip.x -= relative.x;
        clip.y -= relative.y;
        panel.clipRange = clip;
    }

    private static float Constrain(float toMin, float toMax)
    {
        return Mathf.Clamp(0f, Mathf.Min(toMin, toMax), Mathf.Max(toMin, toMax));
    }
}
