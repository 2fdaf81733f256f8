using UnityEngine;

/// <summary>
/// A provider that blends between two camera frame providers
/// </summary>
[ExecuteInEditMode]
public class CameraFrameBlender : CameraFrameProvider
{
    //Provider 1
    [SerializeField]
    public CameraFrameProvider Provider1;

    //Provider 2
    [SerializeField]
    public CameraFrameProvider Provider2;

    //Keeps track of the result of the blend between frame 1 and frame 2
    private CameraFrame m_output = null;

    [SerializeField]
    public float BlendRatio = 0.5f;

    public override CameraFrame GetFrame()
    {
        if(Provider1 != null && Provider2 != null)
        {
            // The ratio is clamped and written back, so an out-of-range inspector value is
            // corrected on first use.
            BlendRatio = Mathf.Clamp01(BlendRatio);
            CameraFrame frame1 = Provider1.GetFrame();
            CameraFrame frame2 = Provider2.GetFrame();

            m_output.FOV = Mathf.Lerp(frame1.FOV, frame2.FOV, BlendRatio);
            m_output.Radius = Mathf.Lerp(frame1.Radius, frame2.Radius, BlendRatio);
            // Rotation is blended with Quaternion.Slerp, not the per-angle path in
            // CameraFrame.Lerp.
            m_output.Rotation = Quaternion.Slerp(frame1.Rotation, frame2.Rotation, BlendRatio);
            m_output.Target = Vector3.Lerp(frame1.Target, frame2.Target, BlendRatio);
            m_output.Offset = Vector3.Lerp(frame1.Offset, frame2.Offset, BlendRatio);
        }

        // The same instance is returned on every call. If either provider is missing, it keeps the
        // last blend, or the default frame if there has been none.
        return m_output;
    }

    //Awake - make sure to initialize our member Camera Frame
    void Awake()
    {
        // Created in Awake so GetFrame can write into it.
        m_output = new CameraFrame();
    }
}
