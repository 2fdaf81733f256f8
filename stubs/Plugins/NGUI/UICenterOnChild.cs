// Stand-in for NGUI's UICenterOnChild: springs the draggable panel above it so that its child nearest the middle is centred.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
    public float springStrength = 8f;
    public SpringPanel.OnFinished onFinished;

    private GameObject m_centeredObject;

    public GameObject centeredObject
    {
        get { return m_centeredObject; }
    }

    public void Recenter()
    {
        UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
        if (drag == null)
        {
            return;
        }
        Vector4 clip = drag.panel.clipRange;
        Vector3 middle = new Vector3(clip.x, clip.y, 0f);
        Vector3 offset = Vector3.zero;
        m_centeredObject = null;
        foreach (Transform child in NGUITools.ActiveChildren(transform, false))
        {
            Vector3 pos = drag.transform.InverseTransformPoint(child.position);
            pos.z = 0f;
            if (m_centeredObject == null || (pos - middle).sqrMagnitude < offset.sqrMagnitude)
            {
                m_centeredObject = child.gameObject;
                offset = pos - middle;
            }
        }
        if (m_centeredObject != null)
        {
            SpringPanel.Begin(drag.gameObject, drag.transform.localPosition - Vector3.Scale(offset, drag.scale), springStrength).onFinished = onFinished;
        }
    }
}
