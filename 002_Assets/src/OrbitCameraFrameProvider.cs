/*
 * Builds a camera frame from orbit settings: the three angles become a rotation, and radius, FOV
 * and offsets are copied across. GetFrame recomputes into one reused frame, and
 * GetLastCalculatedFrame returns it unchanged, so Awake must run first.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class OrbitCameraFrameProvider : CameraFrameProvider
{
	[SerializeField]
	public float		ElevationAngle;
	[SerializeField]
	public float		PivotAngle;
	[SerializeField]
	public float		Radius 	= 2.0f;
	[SerializeField]
	public float		RollAngle = 0.0f;
	[SerializeField]
	public float		FOV = 45;
	[SerializeField]
	public Vector3		TargetOffset = Vector3.zero;
	[SerializeField]
	public Vector3		CameraOffset = Vector3.zero;
	[SerializeField]
	public Transform	Target;
	[SerializeField]
	public bool			RelativeToTarget;

	private CameraFrame m_frame;

	public void LoadFromPreset(OrbitCameraPreset preset)
	{
		ElevationAngle	= preset.ElevationAngle;
		PivotAngle 		= preset.PivotAngle;
		RollAngle		= preset.RollAngle;
		Radius 			= preset.Radius;
		FOV 			= preset.FOV;
		RelativeToTarget= preset.RelativeToTarget;
		TargetOffset 	= preset.TargetOffset;
		CameraOffset 	= preset.CameraOffset;
	}
	
	public override CameraFrame GetFrame()
	{
		// calculate euler angles into quaternions.
		if (RelativeToTarget && Target!=null)
		{
			// Elevation is negated before it becomes the X rotation. With a target, the orbit is
			// composed after the target's rotation and the offset is rotated into the target's
			// space, so both turn with the target.
			m_frame.Rotation 		= Target.rotation * Quaternion.Euler(-ElevationAngle, PivotAngle, RollAngle);
			m_frame.Target			= Target.position + Target.rotation * TargetOffset;
		}
		else
		{
			m_frame.Rotation 		= Quaternion.Euler(-ElevationAngle, PivotAngle, RollAngle);
			// Without a target, TargetOffset is used directly as a world position.
			m_frame.Target			= TargetOffset;
		}
		m_frame.Radius			= Radius;
		m_frame.FOV				= FOV;
		m_frame.Offset			= CameraOffset;
		return m_frame;
	}

	public override CameraFrame GetLastCalculatedFrame()
	{
		return m_frame;
	}

	private void Awake()
	{
		m_frame = new CameraFrame();
	}
}
