using UnityEngine;

public class CarFollowTrackDriver : MonoBehaviour
{
	public Transform carNose;
	
	CarPhysicsNew carPhysics;
	CarLap carLap;
	
	public float steerMax=35; // Maximum steering degrees
	public float steerDeadDist=1f; // Distance within which to stop steering
	public float accelMin=20;  // Distance below which to reduce motor power
	public float accelMax=40;  // Distance above which to max motor power
	
	public float speedLimitAccelRange = 20f; // Speed range at which to start coasting above limit
	public float speedLimitBrakeRange = 15f; // Speed range at which to start braking above limit
	private float speedLimit = 200f; // Current speed limit (max rate to travel along the track)
	
	public void SetSpeedLimit(float speed)
	{
		speedLimit = speed;	
	}
	
	// Use this for initialization
	void Start () {
		carPhysics = GetComponent<CarPhysicsNew>();
		carLap = GetComponent<CarLap>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		float steering=0;
		float accel=0;
		float brake=0;
		bool reverse=false;
		float brakeAngle = 0;

		if (carLap)
		{
			// Get position ahead of us on the track
			Vector3 aheadPoint = carLap.GetPosition(15);
			aheadPoint.y = carNose.position.y;
			
			// Convert to direction to the point relative to the car
			Vector3 toPoint = aheadPoint - carNose.position;
			Vector3 carForward = carNose.forward;
			Vector3 toPointNormal = toPoint.normalized;
			
			// Steer to points position
			steering = Vector3.Angle(toPointNormal, carForward);
			
			// Compute distance needed to steer with current speeds
			float dist = toPoint.magnitude;	
			
			// Accelerate based on straightness
			dist = Mathf.Min(dist, accelMax);
			accel = Mathf.Max(dist, accelMin) - accelMin;
			accel = 1;

			if (Vector3.Dot(toPointNormal, carNose.right) <= 0)
				steering = -steering;
		
			// Clamp steering to limits
			steering = Mathf.Clamp(steering, -steerMax, steerMax);
			
			if (dist < steerDeadDist)
				steering = 0;

			// Look ahead, compute required braking distance based on speed
			for (int i=3; i<4 + (carPhysics.Speed - 10)/3; i++)
			{
				aheadPoint = carLap.GetPosition(i*3);
				aheadPoint.y = 0;
				
				// Convert to direction to the point relative to the car
				toPoint = aheadPoint - carNose.position;
				toPoint.y=0;
				carForward = carNose.forward;
				toPointNormal = toPoint.normalized;
				
				// Steer to points position
				brakeAngle = Vector3.Angle(toPointNormal, carForward);
				
				if (Mathf.Abs(brakeAngle) > 10)
				{
					brake = 30;	
					break;
				}
			}
		}
		
		// Value that can be clamped
		float brakeHighSpeed = 90;
		
		// If there is going to be some braking up ahead, slowdown early when going fast
		if (brake > 0)
		{
			brakeHighSpeed = 40f*(20f/brakeAngle);	
			brakeHighSpeed = Mathf.Min(brakeHighSpeed, 40); // Limit braking angle
		}
		
		if (speedLimit >= 0)
		{
			// If not braking, or under the limit, ignore speed limit for now
			if (brake == 0 || carPhysics.Speed < brakeHighSpeed)
			{
				if (!reverse)
				{
					float dist = speedLimit - carPhysics.Speed;
				
					if (dist > 0)
					{
						brake=0;
					}
					else
					{
						accel = 0;
						brake = Mathf.Max(brake, -dist / speedLimitBrakeRange);
					}
				}
			}
		}

		SetControls(steering, accel, brake, reverse, false);
	}
	
	public void SetControls(float steering, float accel, float brake, bool reverse, bool handBrake)
	{
		SetControls(steering, accel, brake, reverse, handBrake, ControlBitFlags.All);
	}
			
	public enum ControlBitFlags
	{
		None=0,
		Steering=(1 << 0),
		Acceleration=(1 << 1),
		Brake=(1 << 2),
		Reverse=(1 << 3),
		Handbrake=(1 << 4),
		SteeringControl=Steering | Reverse | Handbrake,
		All=Steering | Acceleration | Brake | Reverse | Handbrake
	}
	
	// Set all the car controls at once, more efficient
	public void SetControls(float steering, float accel, float brake, bool reverse, bool handBrake, ControlBitFlags bitMask)
	{
		carPhysics.Steering = ((bitMask & ControlBitFlags.Steering) != 0) ? steering : carPhysics.Steering;
		carPhysics.Acceleration = ((bitMask & ControlBitFlags.Acceleration) != 0) ? accel : carPhysics.Acceleration;
		carPhysics.Brake = ((bitMask & ControlBitFlags.Brake) != 0) ? brake : carPhysics.Brake;
		carPhysics.Reverse = ((bitMask & ControlBitFlags.Reverse) != 0) ? reverse : carPhysics.Reverse;			
	}	
}
