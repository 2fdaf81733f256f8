using UnityEngine;

/// <summary>
/// A simple camera controller that will rotate the camera relative to the user's drag input and forceful decelleration.
/// Deceleration is a lerp from the current velocity to Vector2.zero at a specified rate.
/// 
/// If rotation is limited, the "angular momentum" of the camera will be gradually dampended based on the current displacement and the rotation limits
/// 
/// The current configuration does not handle the scenario where one axis of rotation is limited while another is not.
/// </summary>
[RequireComponent(typeof(PinchZoom))]
public class TouchRotate : MonoBehaviour
{
	private const string c_UIModuleName = "TouchRotate";

	[SerializeField]
	private bool m_limitRotations;

	//x and y are minimum rotations, width and height are the maximum.
	[SerializeField]
	private Rect m_rotationLimits;
	/// <summary>
	/// How quickly the camera wants to accelerate.
	/// </summary>
	[SerializeField]
	private Vector2 m_accelerationRatio;
	
	[SerializeField]
	private float m_dampenRatio = 5f;
	
	[SerializeField]
	private Vector2 m_maxSpeed;
	
	[SerializeField]
	private float m_decelerateRatio = 1f;
	
	private Vector2 m_velocity;

	private PinchZoom m_inputHandler;
	
	void Start()
	{
		m_inputHandler = GetComponent<PinchZoom>();
	}

	void Update()
	{
		if (m_inputHandler.IsDragging)
		{
			//I believe this is a normalized dot product relative to the tangent of the "sphere"
			var delta = m_inputHandler.DragDelta * Time.deltaTime;
			//user input ratio, gives weight to the acceleration
			delta.Scale(m_accelerationRatio);
			//gather yuge speed
			m_velocity += delta;

			// Speed is capped only while dragging.
			m_velocity.x = Mathf.Clamp(m_velocity.x, -m_maxSpeed.x, m_maxSpeed.x);
			m_velocity.y = Mathf.Clamp(m_velocity.y, -m_maxSpeed.y, m_maxSpeed.y);
		}

		if (m_limitRotations)
		{
			var currentRotation = transform.localEulerAngles;
			// The += only changes the local copy. The clamped expectedRotation is used for damping
			// and is never applied to the transform.
			var expectedRotation = new Vector3((currentRotation.x += m_velocity.y * Time.deltaTime),
													  (currentRotation.y += m_velocity.x * Time.deltaTime),
													   currentRotation.z);
			//a limited x rotation
			if (Mathf.Abs(m_rotationLimits.height - m_rotationLimits.y) > float.Epsilon)
			{
				// localEulerAngles lie in 0..360. Values above 180 are made negative to compare
				// with signed limits, so 350 becomes -10.
				if(expectedRotation.x > 180f)
				{
					expectedRotation.x -= 360f;
				}
				expectedRotation.x = Mathf.Clamp(expectedRotation.x, m_rotationLimits.y, m_rotationLimits.height);
				
				// Distance left to the limit in the direction of travel. Ratio = distance / range
				// * m_dampenRatio, clamped to 0..1. With a 60 degree range and ratio 5, damping
				// starts within 12 degrees; at 6 degrees from the limit velocity is halved.
				float displacement = m_velocity.y > 0 ? Mathf.Abs(m_rotationLimits.height - expectedRotation.x) : Mathf.Abs(m_rotationLimits.y - expectedRotation.x);
				float ratio = Mathf.Clamp01(displacement / Mathf.Abs(m_rotationLimits.height - m_rotationLimits.y) * m_dampenRatio);
				m_velocity.y = Mathf.Lerp(m_velocity.y, 0, 1f - ratio);
			}
			
			//a limited y rotation
			if (Mathf.Abs(m_rotationLimits.width - m_rotationLimits.x) > float.Epsilon)
			{
				if(expectedRotation.y > 180f)
				{
					expectedRotation.y -= 360f;
				}
				expectedRotation.y = Mathf.Clamp(expectedRotation.y, m_rotationLimits.x, m_rotationLimits.width);
				float displacement = m_velocity.x > 0 ? Mathf.Abs(m_rotationLimits.width - expectedRotation.y) : Mathf.Abs(m_rotationLimits.x - expectedRotation.y);
				float ratio = Mathf.Clamp01(displacement / Mathf.Abs(m_rotationLimits.width - m_rotationLimits.x) * m_dampenRatio);
				m_velocity.x = Mathf.Lerp(m_velocity.x, 0, 1f - ratio);
			}
		}

		// Velocity is treated as radians per second. x turns about up (yaw) and y about right
		// (pitch).
		transform.Rotate(Vector3.up, Mathf.Rad2Deg * m_velocity.x * Time.deltaTime);
		transform.Rotate(Vector3.right, Mathf.Rad2Deg * m_velocity.y * Time.deltaTime);

		// Frame-rate dependent decay. With ratio 1 at 60 fps about 1.7% of the velocity is lost
		// per frame.
		m_velocity = Vector2.Lerp(m_velocity, Vector2.zero, m_decelerateRatio * Time.deltaTime);
	}
	
	void OnEnable()
	{
		DebugUI.Register("TouchRotate[" + name + "]", DrawGUI);
	}

	void OnDisable()
	{
		DebugUI.UnRegister("TouchRotate[" + name + "]");
	}

	void DrawGUI()
	{
		GUILayout.Label("Velocity: " + m_velocity);
		GUILayout.BeginHorizontal();
		GUILayout.Label("Acceleration: ");
		m_accelerationRatio.x = DebugUI.FloatInput("X: ", m_accelerationRatio.x);
		m_accelerationRatio.y = DebugUI.FloatInput("Y: ", m_accelerationRatio.y);
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Label("Max Speed: ");
		m_maxSpeed.x = DebugUI.FloatInput("X: ", m_maxSpeed.x);
		m_maxSpeed.y = DebugUI.FloatInput("Y: ", m_maxSpeed.y);
		GUILayout.EndHorizontal();
		m_decelerateRatio = DebugUI.FloatInput("Decelerate ratio:", m_decelerateRatio);
		m_limitRotations = GUILayout.Toggle(m_limitRotations, "Limit Rotations");
		if(m_limitRotations)
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label("Horisontal limit: ");
			m_rotationLimits.x = DebugUI.FloatInput("min: ", m_rotationLimits.x);
			m_rotationLimits.width = DebugUI.FloatInput("max ", m_rotationLimits.width);
			GUILayout.EndHorizontal();
			
			GUILayout.BeginHorizontal();
			GUILayout.Label("Vertival limit: ");
			m_rotationLimits.y = DebugUI.FloatInput("min: ", m_rotationLimits.y);
			m_rotationLimits.height = DebugUI.FloatInput("max: ", m_rotationLimits.height);
			GUILayout.EndHorizontal();
		}
	}
}
