using UnityEngine;

/// <summary>
/// Runs in edit mode too, so the offset can be previewed in the scene without playing.
/// </summary>
[ExecuteInEditMode]
public class AnimationFrameProvider : CameraFrameProvider
{
	//Camers position
	[SerializeField]
	public GameObject RelativeTo;
	[SerializeField] public Vector3 CameraPosition;
	[SerializeField] public Vector3 CameraRotation;
	[SerializeField] public float CameraFOV;

	//This is to aid in the camera recording
	[SerializeField] public Animation CameraAnimation;
	[SerializeField] public Camera RecordingAidCamera;

	//m_frame holds the frame 
	private CameraFrame m_frame;

	//Awake - make sure to initialize our member Camera Frame
	void Awake()
	{
		// One frame instance is reused by every GetFrame call, so callers holding the result see
		// it change on the next call.
		m_frame = new CameraFrame();
	}

	// Use this for initialization
	void Start()
	{
		if(CameraAnimation != null)
		{
			//Don't play the animation until asked
			CameraAnimation.Stop();
		}
	}

	//Implementation of GetFrame
	public override CameraFrame GetFrame()
	{
		if(RelativeTo != null)
		{
			//Figure out where our camera position is wrt the car
			var pos = RelativeTo.transform.rotation * CameraPosition;
			var rot = RelativeTo.transform.rotation * Quaternion.Euler(CameraRotation);
			var truePos = pos + RelativeTo.transform.position;
			// A radius of 1 places the frame's Target one unit along the rotated forward from the
			// camera position.
			m_frame.Set(truePos,  rot, CameraFOV, 1);
		}
		else
		{
			// Without a reference object, the position and rotation are taken as world values.
			m_frame.Set(CameraPosition, Quaternion.Euler(CameraRotation.x, CameraRotation.y, CameraRotation.z), CameraFOV, 1);
		}

		return m_frame;
	}

	//Implementation of GetLastCalcualted
	public override CameraFrame GetLastCalculatedFrame()
	{
		return m_frame;
	}
}
