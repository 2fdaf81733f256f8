using UnityEngine;

// this is the base class for a controller that can provide a customised camera frame
public class CameraFrameProvider : MonoBehaviour
{
	public virtual CameraFrame GetFrame()
	{
		return null;
	}
	
	public virtual CameraFrame GetLastCalculatedFrame()
	{
		return null;
	}

	public Vector3 GetCameraPosition()
	{
		CameraFrame	frame = GetFrame();

		// The base GetFrame returns null, so a provider without an override yields the origin.
		return (frame!=null) ? frame.GetCameraPosition() : Vector3.zero;
	}
}
