/*
 * Asset holding a saved orbit camera setup. OrbitCameraFrameProvider.LoadFromPreset copies all of
 * these fields into the provider, which keeps its own Target.
 */
using UnityEngine;

[System.Serializable]
public class OrbitCameraPreset : ScriptableObject
{
	[SerializeField]
	public float		ElevationAngle;
	[SerializeField]
	public float		PivotAngle;
	[SerializeField]
	public float		Radius 			= 2.0f;
	[SerializeField]
	public float		RollAngle 		= 0.0f;
	[SerializeField]
	public float		FOV 			= 45;
	[SerializeField]
	public Vector3		TargetOffset 	= Vector3.zero;
	[SerializeField]
	public Vector3		CameraOffset 	= Vector3.zero;
	[SerializeField]
	public bool			RelativeToTarget;
}
