/*
 * Turns mouse drags in the middle band of the screen into pivot and elevation velocities for an
 * orbit camera provider. Drag deltas add to a velocity that is clamped, added into the angles,
 * then slowed each frame by an animation curve, so the camera keeps turning after release. Near an
 * elevation limit, velocity toward that limit is damped and new input toward it is ignored.
 */
using UnityEngine;

public class OrbitCameraTouchController : MonoBehaviour 
{
	[SerializeField]
	private OrbitCameraFrameProvider	 m_orbitCamera;
	[SerializeField]
	private AnimationCurve 				 m_decelSpeed;
	[SerializeField]
	private float 						 m_accelerationRatio = 0.5f; // How responsive the camera is to user input. 100% responsive: 1, 50%: 0.5
	[SerializeField]
	private float 						 m_maxSpeed = 180;
	[SerializeField] 
	private float 						 m_minElevation = -10;
	[SerializeField]
	private float 						 m_maxElevation = 75;
	[SerializeField]
	private float						 m_dampen = 0.9f;

	// internals
	private Vector3		m_lastMousePos  = Vector3.zero;
	private Vector3		m_dragVelocity  = Vector3.zero;

	void Update () 
	{
		if(m_orbitCamera != null)
		{
			Rotate();
		}
	}

	void OnEnable()
	{
		m_lastMousePos = Input.mousePosition;
	}

	private void Rotate()
	{		
		// This is how far the camera would still travel if its vertical speed shrank by m_dampen
		// each frame: per-frame step / (1 - dampen). At 60 deg/s, 1/60 s and 0.9, that is 1 / 0.1
		// = 10, so braking begins 10 degrees before a limit.
		float speedDampDistance = DampenDistance(m_dragVelocity.y, m_dampen);

		// On press only the anchor moves, so the first drag frame does not jump from a stale
		// position.
		if(Input.GetMouseButtonDown(0) && DetectionArea(Input.mousePosition))
		{
			m_lastMousePos = Input.mousePosition;
		}				
		else if (Input.GetMouseButton(0) && DetectionArea(Input.mousePosition))
		{
			Vector3 deltaPos = Input.mousePosition - m_lastMousePos;
			m_lastMousePos = Input.mousePosition;
			
			Vector3 velocityDiff = deltaPos * m_accelerationRatio;
			m_dragVelocity.x += velocityDiff.x;
			// Screen Y is inverted, so dragging upward gives a negative value here and lowers
			// ElevationAngle.
			velocityDiff.y = -velocityDiff.y;

			if (velocityDiff.y < 0 && m_orbitCamera.ElevationAngle <= m_minElevation + speedDampDistance)
			{
				// Dont increment Elevation Angle, attempting to rotate past minElevation
			}
			else if (velocityDiff.y > 0 && m_orbitCamera.ElevationAngle >= m_maxElevation - speedDampDistance)
			{
				// Dont increment Elevation Angle, attempting to rotate past maxElevation
			}
			else
			{
				m_dragVelocity.y += velocityDiff.y;
			}
		}
		else
		{
			// The anchor follows the pointer while no drag is active, so a drag that begins
			// outside the area does not jump.
			m_lastMousePos = Input.mousePosition;
		}
		m_dragVelocity.x = Mathf.Clamp(m_dragVelocity.x, -m_maxSpeed, m_maxSpeed);
		m_dragVelocity.y = Mathf.Clamp(m_dragVelocity.y, -m_maxSpeed, m_maxSpeed);

		// Rotation Dampening (Smooth)
		if(m_dragVelocity.y < 0 && m_orbitCamera.ElevationAngle <= m_minElevation + speedDampDistance)
		{
			m_dragVelocity.y *= m_dampen;
		}
		else if(m_dragVelocity.y > 0 && m_orbitCamera.ElevationAngle >= m_maxElevation - speedDampDistance)
		{
			m_dragVelocity.y *= m_dampen;
		}
		
		m_orbitCamera.PivotAngle += m_dragVelocity.x * Time.deltaTime;
		m_orbitCamera.PivotAngle = ClampAngle (m_orbitCamera.PivotAngle, -360f, 360f);
		m_orbitCamera.ElevationAngle += m_dragVelocity.y * Time.deltaTime; 
		m_orbitCamera.ElevationAngle = ClampAngle (m_orbitCamera.ElevationAngle, m_minElevation, m_maxElevation);

		// Decelerate
		m_dragVelocity.x = Decelerate(m_dragVelocity.x);
		m_dragVelocity.y = Decelerate(m_dragVelocity.y);
	}

	private float DampenDistance(float speed, float dampen)
	{
		float damp = dampen;
		float moveSpeed = Mathf.Abs(speed) * Time.deltaTime;
		return moveSpeed/(1 - damp);
	}

	private bool DetectionArea(Vector3 pos)
	{
		return (pos.x >= 0 && 
				pos.x <= Screen.width &&
				pos.y >= 0.25f * Screen.height && 
				pos.y <= 0.9f * Screen.height);
	}

	private float Decelerate(float speed)
	{
		// The curve maps the absolute speed to a slowdown per second, and the result never crosses
		// zero. For example, speed 100 with a curve value of 120 and dt 0.5 gives a decrement of
		// 60 and a new speed of 40; a decrement larger than the speed returns 0.
		float speedDecrement = m_decelSpeed.Evaluate(Mathf.Abs(speed)) * Time.deltaTime;

		if(speed > 0)
		{
			if (speedDecrement > speed)
			{
				return 0;
			}
			return speed - speedDecrement;
		}
		
		if(speed < 0)
		{
			if (-speedDecrement < speed)
			{
				return 0;
			}
			return speed + speedDecrement;
		}
		return 0;
	}

	// This function resets the objects velocity, used by parent components for better acceleration on demand
	public void ResetVelocity()
	{
		m_dragVelocity = Vector3.zero;
	}
	
	private static float ClampAngle (float angle, float min, float max)
	{
		// The angle wraps by only one turn and is then clamped. An elevation of 80 with a maximum
		// of 75 becomes 75, and a pivot of 370 becomes 10.
		if (angle < -360) angle += 360;
		if (angle > 360) angle -= 360;
		return Mathf.Clamp (angle, min, max);
	}
}
