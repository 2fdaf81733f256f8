/*
 * Exposes this object's own transform plus FieldOfView as a camera frame, written into one reused
 * frame on each GetFrame call.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class TransformFrameProvider : CameraFrameProvider
{
	private CameraFrame m_frame;

	public float FieldOfView = 40;

	private void Awake()
	{
		m_frame = new CameraFrame();
	}
	
	public override CameraFrame GetFrame()
	{
		m_frame.FromTransform(transform, FieldOfView);
		return m_frame;
	}

	public override CameraFrame GetLastCalculatedFrame()
	{
		return m_frame;
	}
}
