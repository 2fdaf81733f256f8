using UnityEngine;

[ExecuteInEditMode]
public class BasicCameraFrameProvider : CameraFrameProvider
{
	//Camera Frame to add
	[SerializeField] public CameraFrame Frame;

	//Implementation of GetFrame
	public override CameraFrame GetFrame()
	{
		// Returns the serialized frame itself rather than a copy, so callers share it.
		return Frame;
	}

	public override CameraFrame GetLastCalculatedFrame()
	{
		return Frame;
	}
}
