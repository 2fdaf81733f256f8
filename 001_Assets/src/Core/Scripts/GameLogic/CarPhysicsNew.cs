/*
 * Simulates a rear-wheel-drive race car on top of Unity's WheelCollider physics. Serialized tuning
 * fields define min/max ranges, and a CarPhysicsProperties.Data setup holds normalised values that
 * pick a point inside each range. Awake gathers the four colliders in the fixed order front-left,
 * front-right, rear-left, rear-right; Start positions and configures them; SetupWheels binds the
 * visual wheel meshes to that same order. Update derives engine RPM from rear wheel speed and
 * shifts gears. FixedUpdate rebuilds each wheel's friction from surface, downforce and grip,
 * applies brake torque, rear motor torque and a speed-dependent drag force, and then refreshes the
 * metrics.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;

[RequireComponent(typeof(CarSurface))]
public class CarPhysicsNew : MonoBehaviour, INormalisedGroundSpeedSource, ICarMetrics {

	/// <summary>
	/// Converts pound-feet to newton-metres. FixedUpdate multiplies the imperial torque by it
	/// before applying gearing.
	/// </summary>
	private const float c_imperialToMetricForceConversion = 1.356f;
	/// <summary>
	/// Torque in lb-ft equals horsepower × 5252 / RPM. For example, 800 bhp at 10000 RPM gives 800
	/// × 5252 / 10000 ≈ 420 lb-ft, which is about 570 N·m after the conversion above.
	/// </summary>
	private const float c_bhpToImperialTorqueConversion = 5252.0f;
	/// <summary>
	/// Added to the current speed in the drag formula so drag still grows with velocity at low
	/// speed. The multiplier is 40 at 10 m/s and 120 at 90 m/s.
	/// </summary>
	private const float c_rollingResistanceDragRatio = 30.0f;
	private const int c_accelerationAccumulationCount = 10;
	private const float c_metersPerSecondToKmPerHour = 3.6f;
    private const float c_metersPerSecondToMPerHour = 2.2369f;

	#region INormalisedGroundSpeedSource implementation
	/// <summary>
	/// Divides the forward component of velocity by the theoretical top speed, so reversing gives a
	/// negative value before the clamp to -1..1. The top speed is recomputed on every read.
	/// </summary>
	float INormalisedGroundSpeedSource.ForwardSpeed
	{
		get { return Mathf.Clamp( Vector3.Dot ( rigidbody.velocity, transform.forward ) / GetTheoreticalTopSpeed( m_physicsData ), -1.0f, 1.0f ); }
	}
	/// <summary>
	/// Any positive throttle counts as load, whatever the gear and whether the wheels grip.
	/// </summary>
	bool INormalisedGroundSpeedSource.EngineUnderLoad
	{
		get { return m_currentAccel > 0.0f; }
	}
	/// <summary>
	/// Uses the whole velocity magnitude, including sideways and vertical motion, so a sliding car
	/// still reports speed.
	/// </summary>
	float INormalisedGroundSpeedSource.AbsoluteSpeedInRange
	{
		get { return Mathf.Clamp01( rigidbody.velocity.magnitude / GetTheoreticalTopSpeed( m_physicsData ) ); }
	}
	/// <summary>
	/// Maps any speed in m/s onto the same 0..1 scale as AbsoluteSpeedInRange.
	/// </summary>
	float INormalisedGroundSpeedSource.GetSpeedMappedIntoRange( float absoluteSpeed )
	{
		return Mathf.Clamp01( absoluteSpeed / GetTheoreticalTopSpeed( m_physicsData ) );
	}
	#endregion // INormalisedGroundSpeedSource implementation

	#region Steering

	/// <summary>
	/// The key count each steering control curve must have, as checked by the asserts in Start.
	/// </summary>
	private const int c_numSteeringControlKeys = 3;

	/// <summary>
	/// Base friction curve for one axle. SetWheel copies the slip points and stiffness as they are
	/// and scales both force values by a grip ratio on every physics step.
	/// </summary>
	[Serializable]
	public class WheelFriction
	{
		public float m_extremumSlip = 1.0f;	
		public float m_extremumValue = 2000.0f;
		public float m_asymptoteSlip = 2.0f;
		public float m_asymptoteValue = 1000.0f;
		public float m_stiffness = 1.0f;
	}
	
	/// <summary>
	/// Settings for one axle. Both wheels of the axle share the same instance through m_wheelSetup.
	/// </summary>
	[Serializable]
	public class Wheels
	{
		/// <summary>
		/// Overwritten at runtime by SetupWheels from child names, replacing any Inspector
		/// assignment.
		/// </summary>
		public GameObject[] m_leftWheelObjects;
		public GameObject[] m_rightWheelObjects;
		
		public WheelCollider	m_leftWheelCollider;
		public WheelCollider	m_rightWheelCollider;
		
		/// <summary>
		/// Mass and suspension values are applied only through SetWheelInitial, which Start calls
		/// once; later changes take effect only if it runs again.
		/// </summary>
		public float			m_mass = 1.0f;
		public float			m_suspensionDistance;
		public float			m_springForce = 200.0f;
		public float			m_springDamper = 50.0f;
		public float			m_springTarget;
		
		public WheelFriction 	m_forwardFriction;
		public WheelFriction 	m_sidewaysFriction;
	}
	
	[SerializeField] private Wheels		m_frontWheels;
	[SerializeField] private Wheels		m_rearWheels;
	
	/// <summary>
	/// Hard bound in degrees on steering input. The physical lock can be lower at speed through
	/// GetSteeringLock.
	/// </summary>
	[SerializeField] private float		m_steerLock = 30.0f;
	/// <summary>
	/// Scales the steering curve's 0..1 output into degrees and is also the upper clamp of
	/// GetSteeringLock.
	/// </summary>
	private float						m_steerLockCurve = 40.0f;	
	
	/// <summary>
	/// Compared against m_carSpeed in m/s to normalise speed for the steering curve. For example,
	/// 65 m/s maps to (65 - 40) / (90 - 40) = 0.5.
	/// </summary>
	[SerializeField] private float		m_minSteerLockCurveSpeed = 40.0f;
	[SerializeField] private float		m_maxSteerLockCurveSpeed = 90.0f;
		
	/// <summary>
	/// Start replaces this curve before the first physics step, and ComputeSteeringCurve then
	/// points it at m_steeringControlCurveMax.
	/// </summary>
	[SerializeField] private AnimationCurve m_steeringControlCurve = new AnimationCurve(
		new[]
		{ 
			new Keyframe( 0.0f, 40.0f ),
			new Keyframe( 10.0f, 13.0f),
			new Keyframe( 30.0f, 6.0f),
			new Keyframe( 70f, 2.0f)
		});
		
	/// <summary>
	/// Start asserts that this curve has exactly three keys.
	/// </summary>
	[SerializeField] private AnimationCurve m_steeringControlCurveMin = new AnimationCurve(
		new[]
		{ 
			new Keyframe( 0.0f, 1.0f ),
			new Keyframe( 0.2857f, 0.2f ),
			new Keyframe( 1.0f, 0.05f )
		});
		
	/// <summary>
	/// After ComputeSteeringCurve this is the very curve that GetSteeringLock evaluates, so editing
	/// it changes the steering lock directly. With default wrap modes, speeds normalised below
	/// 0.2857 read the first value, 1.
	/// </summary>
	[SerializeField] private AnimationCurve m_steeringControlCurveMax = new AnimationCurve(
		new[]
		{ 
			new Keyframe( 0.2857f, 1.0f ),
			new Keyframe( 0.714f, 0.35f ),
			new Keyframe( 1.0f, 0.225f )
		});
											
	/// <summary>
	/// Degrees of extra lock per unit of front wing downforce at full stiffness speed. At cap speed
	/// with FrontWingDownforce 1, it adds 3 degrees.
	/// </summary>
	[SerializeField] private float			m_steerCurveDownForceInfluence = 3.0f;
	
	private Vector3							m_previousPosition = Vector3.zero;
	
	private Queue<Vector3> 					m_previousAccelerations = new Queue<Vector3>();
	
	private Vector3							m_previousVelocity = Vector3.zero;
	
	public enum SteeringControlMethod
	{
		Standard,
		ReducedSteerOnCurve,
		Invalid
	}
	
	/// <summary>
	/// Wheel collider centres in the car's local space. Start negates the X distance for the left
	/// side; a negative forward value places the rear axle behind the origin.
	/// </summary>
	[SerializeField] private float			m_rearWheelHeight = 0.32015f;
	[SerializeField] private float			m_frontWheelHeight = 0.3201326f;
	
	[SerializeField] private float			m_rearWheelDistFromMiddleX = 0.6907289f;
	[SerializeField] private float			m_frontWheelDistFromMiddleX = 0.69f;
	
	[SerializeField] private float			m_rearWheelDistForwards = -1.831032f;
	[SerializeField] private float			m_frontWheelDistForwards = 1.524375f;
	
	/// <summary>
	/// Index 0 is first gear, and m_currentGear indexes this array directly. The array needs at
	/// least one entry because the top speed uses the last entry and the acceleration uses the
	/// first.
	/// </summary>
	[SerializeField] private float[]		m_gearRatio;
	/// <summary>
	/// Reverse replaces both the gear ratio and the setup's gearbox length. A length of 0.5 gives a
	/// final ratio of (6.325 - 3) × 0.5 + 3 ≈ 4.66.
	/// </summary>
	[SerializeField] private float			m_reverseGearRatio = 7.0f;
	[SerializeField] private float			m_reverseGearboxLength = 0.5f;
	[SerializeField] private float			m_reversePowerMultiplier = 0.2f;
	
	[SerializeField] private Vector3		m_centerOfMass = Vector3.zero;
	
	/// <summary>
	/// Brake torque range selected by PhysicsData.BrakeForce in GetBrakeForce, then split between
	/// the axles by the front and rear multipliers.
	/// </summary>
	[SerializeField] private float			m_brakingForceMin = 1500.0f;
	[SerializeField] private float			m_brakingForceMax = 3500.0f;
	
	/// <summary>
	/// Maps normalised RPM (RPM / m_engineMaxRPMClamp) to a power fraction. The default straight
	/// line makes power proportional to RPM.
	/// </summary>
	[SerializeField] private AnimationCurve	m_enginePowerCurve = new AnimationCurve(
		new[]
		{ 
			new Keyframe( 0.0f, 0.0f ), 
			new Keyframe( 1.0f, 1.0f )
		});
	/// <summary>
	/// Recomputed every FixedUpdate as Lerp(surface minimum, 1, EnginePower). At 1 the surface's
	/// full drag and forward grip ratios apply; lower values pull them toward no effect.
	/// </summary>
	private float							m_engineSurfaceDragFactor = 1.0f;
	private float							m_engineSurfaceThrustFactor = 1.0f;
	
	/// <summary>
	/// ComputeEngineRPMFromWheelRPM clamps RPM between the min and the hard clamp, so even a
	/// stopped car reads 4000. This keeps the torque formula's division by RPM away from zero while
	/// the min is positive. Throttle is cut once RPM reaches the max clamp, but the hard clamp lets
	/// the reading overshoot to 19500.
	/// </summary>
	[SerializeField] private float			m_engineMinRPMClamp = 4000.0f;
	[SerializeField] private float			m_engineMaxRPMClamp = 18000.0f;
	[SerializeField] private float			m_engineMaxRPMHardClamp = 19500.0f;
		
	/// <summary>
	/// EnginePower 0..1 selects the bhp within this range; 0.5 gives 500 bhp.
	/// </summary>
	[SerializeField] private float			m_engineMaxBHP = 800.0f;
	[SerializeField] private float			m_engineMinBHP = 200.0f;

	/// <summary>
	/// GearboxLength selects the final ratio: 0 gives 3.0 and 1 gives 6.325. A higher ratio means
	/// more wheel torque and more engine RPM per wheel RPM, so a lower theoretical top speed.
	/// </summary>
	[SerializeField] private float			m_finalTorqueRatio = 6.3253546f;
	[SerializeField] private float			m_finalMinTorqueRatio = 3.0f;
	
	/// <summary>
	/// Engine RPM thresholds used by ShiftGears. Keeping up above down leaves a gap so a shift is
	/// not reversed on the next frame.
	/// </summary>
	[SerializeField] private float			m_upShiftThreshold = 15000.0f;
	[SerializeField] private float			m_downShiftThreshold = 10000.0f;

	/// <summary>
	/// The drag getters use 1 minus the setup value, so a setup value of 1 selects the Min field
	/// and 0 selects the Max field.
	/// </summary>
	[SerializeField] private float			m_dragBodyMin = 0.4f;
	[SerializeField] private float			m_dragBodyMax = 0.4f;
	[SerializeField] private float			m_dragFrontWingMin;
	[SerializeField] private float			m_dragFrontWingMax;
	[SerializeField] private float			m_dragRearWingMin;
	[SerializeField] private float			m_dragRearWingMax;
	/// <summary>
	/// Downforce ranges are selected directly by the setup value, 0 to Min and 1 to Max. The body
	/// value is added to each wing's value.
	/// </summary>
	[SerializeField] private float			m_downforceBodyMin = -0.5f;
	[SerializeField] private float			m_downforceBodyMax;
	[SerializeField] private float			m_downforceFrontWingMin = 0.2f;
	[SerializeField] private float			m_downforceFrontWingMax = 1.0f;
	[SerializeField] private float			m_downforceRearWingMin = -0.4f;
	[SerializeField] private float			m_downforceRearWingMax = 0.75f;

	/// <summary>
	/// Speed in m/s at which side stiffness reaches full effect. GetStiffnessSpeed gives 45 / 90 =
	/// 0.5 at 45 m/s, and FixedUpdate squares that to 0.25.
	/// </summary>
	[SerializeField] private float			m_sideStiffnessSpeedCap = 90.0f;
	[SerializeField] private float			m_sideStiffnessMultiplier = 1.0f;	
	[SerializeField] private float			m_brakingStiffnessMultiplier = 1.0f;		
	/// <summary>
	/// Split of brake torque between the axles. At full brake with BrakeForce 0.5, the brake force
	/// is 2500, so each front wheel gets 1500 and each rear wheel 1000.
	/// </summary>
	[SerializeField] private float			m_frontBrakeMultiplier = 0.6f;		
	[SerializeField] private float			m_rearBrakeMultiplier = 0.4f;
	/// <summary>
	/// Below this speed in m/s, any brake input applies float.MaxValue torque to hold the car.
	/// </summary>
	[SerializeField] private float			m_infiniteBrakeThreshold = 10.0f;	

	/// <summary>
	/// KERS bhp range added to engine power while UsingKERS is set; KERSPower 0.5 adds 80 bhp.
	/// </summary>
	[SerializeField] private float 			m_kersPowerBHPMin = 40;
	[SerializeField] private float 			m_kersPowerBHPMax = 120;

	/// <summary>
	/// First-gear torque multiplier chosen by TractionControl: 0 gives 0.5 and 1 gives 1.0.
	/// </summary>
	[SerializeField] private float			m_launchControlMin = 0.5f;		
	[SerializeField] private float			m_launchControlMax = 1.0f;		

	/// <summary>
	/// Grip getters use 1 minus the setup value, so wear 0 gives the Max value.
	/// GetSideStiffnessForWheel subtracts grip × 2 - 1, so grip 1 lowers stiffness by 1 and grip 0
	/// raises it by 1.
	/// </summary>
	[SerializeField] private float			m_gripFrontTyreMin;
	[SerializeField] private float			m_gripFrontTyreMax = 1.0f;
	[SerializeField] private float			m_gripFrontTyreBrakeMin;
	[SerializeField] private float			m_gripFrontTyreBrakeMax = 1.0f;
	[SerializeField] private float			m_gripFrontTyreThrottleMin;
	[SerializeField] private float			m_gripFrontTyreThrottleMax = 1.0f;
	[SerializeField] private float			m_gripRearTyreMin;
	[SerializeField] private float			m_gripRearTyreMax = 1.0f;
	[SerializeField] private float			m_gripRearTyreThrottleMin;
	[SerializeField] private float			m_gripRearTyreThrottleMax = 1.0f;
	private float							m_skidThreshold = 5.0f;

	/// <summary>
	/// Applies only while the bonus curve below has fewer than two keys. Under this speed, front
	/// side stiffness is blended from the mod toward the computed value; at 10 m/s the result is
	/// halfway.
	/// </summary>
	[SerializeField] private float			m_lowSpeedHaldingThreshold = 20.0f;
	[SerializeField] private float			m_lowSpeedHaldingStiffnessMod = 10.0f;
	
	/// <summary>
	/// With two or more keys, this curve replaces that blend, and its value at the current speed in
	/// m/s is added to front stiffness.
	/// </summary>
	[SerializeField] private AnimationCurve	m_lowSpeedBonusVersusSpeed = new AnimationCurve();
	
	/// <summary>
	/// Once either rear wheel has been off the ground longer than the time, all four wheels get
	/// this brake torque and motor torque is no longer written.
	/// </summary>
	[SerializeField] private float			m_brakeTorqueForWheelOffGround = 10.0f;
	[SerializeField] private float			m_timeWheelOffGroundBeforeBrakeTorque = 2.0f;

	
	#endregion // Steering
	
	#region Engine
	
	/// <summary>
	/// Normalised 0..1 setup values; the PhysicsData setter replaces the whole object.
	/// </summary>
	private CarPhysicsProperties.Data		m_physicsData = new CarPhysicsProperties.Data();

	private float							m_currentSteering;
	private float							m_visibleSteering;
	private float							m_currentAccel;
	private float							m_currentBrake;
	private bool							m_currentReverse;
	/// <summary>
	/// Zero-based index into m_gearRatio; the metrics report it plus one.
	/// </summary>
	private int								m_currentGear;
	private float							m_carSpeed;
	private float							m_engineRPM;
	private bool							m_usingDRS;
	/// <summary>
	/// The kick-down table is built once, on the first forward Update, from the GearboxLength at
	/// that moment. It is not rebuilt if PhysicsData changes later.
	/// </summary>
	private bool							m_CalulatedKickDowns;
	private float[]							m_kickDownRPM;
	/// <summary>
	/// With the default up threshold, kick-down tables are built from 15000 × 0.94 = 14100 RPM.
	/// </summary>
	private float							m_kickDownRPMThresholdFactor = 0.94f;
	/// <summary>
	/// Indexed like the colliders; only entries 2 and 3, the rear wheels, are ever updated.
	/// </summary>
	private float[]							m_wheelTimeOffGround = new float[4];
	/// <summary>
	/// A struct, so the Metrics getter hands callers a copy.
	/// </summary>
	private CarMetrics						m_metrics = default(CarMetrics);
	
	#endregion // Engine
	
	#region Graphical
	private float							m_skidding = 0.0f;
	#endregion //  Graphical

    /// <summary>
    /// When false, UpdateWheel uses grip ratio 1 on every surface, but each surface's per-wheel
    /// drag is still added.
    /// </summary>
    public bool UseTrackSurfaceEffects
    {
        get;
        set;
    }

	/// <summary>
	/// Multiplied into the final drag coefficient, removing 10% of drag while slipstreaming.
	/// </summary>
	public float SlipstreamDragReduction
	{
        get { return IsSlipstreaming ? 0.9f : 1.0f; }
	}

	#region Reset
	/// <summary>
	/// Recounted on every FixedUpdate. Reset and Start set it to 4 so it does not read zero before
	/// the first step.
	/// </summary>
	public int			NumGroundedWheels { get; private set; }
	/// <summary>
	/// A null transform resets the state but leaves the car where it is.
	/// </summary>
	public void Reset( Transform resetPosition )
	{
		if( resetPosition != null )
		{
			Reset( resetPosition.position, resetPosition.rotation, true );
		}
		else
		{
			Reset( Vector3.zero, Quaternion.identity, false );
		}
	}	
	
	/// <summary>
	/// Leaves m_engineRPM, the off-ground timers, ForceBrake, UsingKERS, m_visibleSteering and the
	/// kick-down table unchanged; the position is moved only when resetPosition is true.
	/// </summary>
	public void Reset( Vector3 position, Quaternion rotation, bool resetPosition )
	{
		// Disable any particles so we don't see trails
		ParticleEffects particleEffects = GetComponentInChildren<ParticleEffects>();
		if( particleEffects )
		{
			particleEffects.Disable();
		}
		
		// Reset all internal values
        m_currentSteering = 0.0f;
		m_currentAccel = 0.0f;
		m_currentBrake = 0.0f;
		m_currentReverse = false;
		m_currentGear = 0;
		m_carSpeed = 0.0f;
		m_usingDRS = false;
		
		NumGroundedWheels = 4;
		
		m_metrics.Reset();
		
		m_previousVelocity = Vector3.zero;
		m_previousAccelerations.Clear();
		
		// Make sure all wheels are actually ready
		for( int wheelIdx = 0; wheelIdx < m_wheelCollider.Length; ++wheelIdx )
		{
			// Clears leftover torques. FixedUpdate writes them again on the next step.
			m_wheelCollider[wheelIdx].motorTorque = 0.0f;
			m_wheelCollider[wheelIdx].brakeTorque = 0.0f;
		}
		
		rigidbody.velocity = new Vector3( 0.0f, 0.0f, 0.0f );
		rigidbody.angularVelocity = new Vector3( 0.0f, 0.0f, 0.0f );
		
		if( resetPosition )
		{
			// Set together with the transform so the stored previous position matches the
			// teleported one.
			m_previousPosition = position;
			transform.position = position;
			transform.rotation = rotation;
		}

		IsSlipstreaming = false;
		
		// Restarts the visual spin angle that UpdateWheel accumulates.
		for( int i = 0; i < m_wheelRotation.Length; i++ )
		{
			m_wheelRotation[i] = 0.0f;
		}
	}
	#endregion // Reset
	
	#region Initial setup
	private WheelCollider[]		m_wheelCollider;
	private GameObject[]		m_wheelObjects;
	private Transform[]			m_wheelObjectTransforms;
	private Wheels[]			m_wheelSetup;
	private Transform[]			m_wheelColliderTransforms;
	private float[]				m_wheelRotation;

	/// <summary>
	/// Divides the max-clamp RPM by the last gear ratio and final ratio to get wheel RPM, then
	/// multiplies by the wheel circumference. With a top ratio of 1, GearboxLength 1 and radius
	/// 0.33 m: 18000 / 6.325 ≈ 2846 RPM × 2.07 m / 60 ≈ 98 m/s. Of physicsData, only GearboxLength
	/// is read.
	/// </summary>
	public float GetTheoreticalTopSpeed( CarPhysicsProperties.Data physicsData )
	{
		float topEngineRPM = m_engineMaxRPMClamp;
		// Take off last gear ratio * final torque ratio
		float topShaftRPM = topEngineRPM / ( m_gearRatio[m_gearRatio.Length - 1] * GetFinalTorqueRatio( physicsData.GearboxLength ) );
		// Only the rear-left collider's radius is used.
		float wheelCircumference = m_rearWheels.m_leftWheelCollider.radius * 2.0f * (float)Math.PI;
		float topSpeedMetersPerSecond = ( wheelCircumference * topShaftRPM ) / 60.0f;
		return topSpeedMetersPerSecond;
	}

	/// <summary>
	/// Places first-gear torque between its lowest (min bhp, shortest final) and highest (max bhp,
	/// longest final) values, weights that 90%, and adds 10% of TractionControl. With EnginePower
	/// and GearboxLength at 1 and TractionControl 0.5, the result is 0.9 + 0.05 = 0.95.
	/// </summary>
	public float GetTheoreticalNormalisedAcceleration( CarPhysicsProperties.Data data )
	{
		float maxTorqueWithMaxEngine = m_gearRatio[0] * GetFinalTorqueRatio( 1.0f ) * m_engineMaxBHP;
		float minTorqueWithMinEngine = m_gearRatio[0] * GetFinalTorqueRatio( 0.0f ) * m_engineMinBHP;

		float currentTorque = m_gearRatio[0] * GetFinalTorqueRatio( data.GearboxLength ) * 
								( data.EnginePower * (m_engineMaxBHP-m_engineMinBHP) + m_engineMinBHP );

		float normalisedTorqueValue = ( currentTorque - minTorqueWithMinEngine ) / ( maxTorqueWithMaxEngine - minTorqueWithMinEngine );

		return normalisedTorqueValue * 0.9f + data.TractionControl * 0.1f;
	}

	/// <summary>
	/// Applies the suspension once, then the friction curves through SetWheel.
	/// </summary>
	private void SetWheelInitial( WheelCollider collider, Transform wheelTransform, Wheels wheel, 
									float fwdGripRatio, float sideGripRatio, float sideStiffness )
	{
		collider.mass = wheel.m_mass;
		collider.suspensionDistance = wheel.m_suspensionDistance;
		
		JointSpring spring = new JointSpring();
		spring.spring = wheel.m_springForce;
		spring.damper = wheel.m_springDamper;
		spring.targetPosition = wheel.m_springTarget;
		collider.suspensionSpring = spring;

		SetWheel( collider, wheelTransform, wheel, fwdGripRatio, sideGripRatio, sideStiffness );
	}
	
	
	/// <summary>
	/// Rebuilds both friction curves from the base settings on every call, so grip ratios never
	/// compound across steps. Side stiffness is added to the base stiffness, not multiplied.
	/// </summary>
	private void SetWheel( WheelCollider collider, Transform wheelTransform, Wheels wheel, 
							float fwdGripRatio, float sideGripRatio, float sideStiffness )
	{
		// forward friction
		WheelFrictionCurve friction = new WheelFrictionCurve();
		friction.extremumSlip = wheel.m_forwardFriction.m_extremumSlip;
		friction.extremumValue = wheel.m_forwardFriction.m_extremumValue * fwdGripRatio;
		friction.asymptoteSlip = wheel.m_forwardFriction.m_asymptoteSlip;
		friction.asymptoteValue = wheel.m_forwardFriction.m_asymptoteValue * fwdGripRatio;
		friction.stiffness = wheel.m_forwardFriction.m_stiffness;
		collider.forwardFriction = friction;
		
		// sideways friction
		friction = new WheelFrictionCurve();
		friction.extremumSlip = wheel.m_sidewaysFriction.m_extremumSlip;
		friction.extremumValue = wheel.m_sidewaysFriction.m_extremumValue * sideGripRatio;
		friction.asymptoteSlip = wheel.m_sidewaysFriction.m_asymptoteSlip;
		friction.asymptoteValue = wheel.m_sidewaysFriction.m_asymptoteValue * sideGripRatio;
		friction.stiffness = wheel.m_sidewaysFriction.m_stiffness + sideStiffness;
		collider.sidewaysFriction = friction;
		
		wheelTransform.localPosition = Vector3.zero;
		wheelTransform.localRotation = Quaternion.identity;
	}
	
	/// <summary>
	/// Fixes the index order of all per-wheel arrays: 0 and 1 are front, 2 and 3 are rear. Code
	/// elsewhere tests i &lt; 2 for the front wheels. SetupWheels reads m_wheelColliderTransforms,
	/// so it must run after this.
	/// </summary>
	private void Awake()
	{
		// Setup our arrays
		m_wheelCollider			= new WheelCollider[4];
		m_wheelColliderTransforms = new Transform[4];
		m_wheelSetup			= new Wheels[m_wheelCollider.Length];

		m_wheelRotation			= new float[m_wheelCollider.Length];
		for( int i = 0; i < m_wheelRotation.Length; i++ )
		{
			m_wheelRotation[i] = 0.0f;
		}

		// Grab and arrange our wheel colliders and setup
		m_wheelCollider[0] = m_frontWheels.m_leftWheelCollider;
		m_wheelCollider[1] = m_frontWheels.m_rightWheelCollider;
		m_wheelCollider[2] = m_rearWheels.m_leftWheelCollider;
		m_wheelCollider[3] = m_rearWheels.m_rightWheelCollider;

		// Grab our collider transform
		for( int i = 0; i < m_wheelCollider.Length; ++i )
		{
			m_wheelColliderTransforms[i] = m_wheelCollider[i].transform;
		}

		m_wheelSetup[0] = m_frontWheels;
		m_wheelSetup[1] = m_frontWheels;
		m_wheelSetup[2] = m_rearWheels;
		m_wheelSetup[3] = m_rearWheels;

        UseTrackSurfaceEffects = true;
		IsSlipstreaming = false;
		m_usingDRS = false;
		UsingKERS = false;
        PenaltySurfaceActive = false;
	}

	#endregion // Initial setup

    #region Setup

	public bool UsingKERS	{ get; set; }
	public bool IsSlipstreaming { get; set; }

	/// <summary>
	/// Walks all descendants of model depth-first, excluding model itself. Each child is tested
	/// against the regex before its own descendants are added.
	/// </summary>
	private GameObject[] FindChildrenByMask( string mask, GameObject model )
	{
		List<GameObject> foundChildren = new List<GameObject>();
		foreach( Transform child in model.transform )
		{
			// Regex.IsMatch is case-sensitive by default, so names must end exactly in patterns
			// such as "wheel_fl" or "tyre_fl".
			if( Regex.IsMatch( child.name, mask ) )
			{
				foundChildren.Add( child.gameObject );
			}
			
			foundChildren.AddRange ( FindChildrenByMask( mask, child.gameObject ) );
		}
		return foundChildren.ToArray();
	}
		
	/// <summary>
	/// Creates one new root per wheel on each call and aligns it with the matching collider. The
	/// roots are parented under the model, and matched meshes are moved beneath them so UpdateWheel
	/// can spin and steer each root.
	/// </summary>
	public void SetupWheels( GameObject model )
	{
		m_wheelObjects = new GameObject[4];

		// Find all our wheels
		m_frontWheels.m_leftWheelObjects = FindChildrenByMask( ".*(wheel|tyre)_fl$", model );
		m_frontWheels.m_rightWheelObjects = FindChildrenByMask( ".*(wheel|tyre)_fr$", model );
		m_rearWheels.m_leftWheelObjects = FindChildrenByMask( ".*(wheel|tyre)_bl$", model );
		m_rearWheels.m_rightWheelObjects = FindChildrenByMask( ".*(wheel|tyre)_br$", model );
		
		// Create some wheel bindings
		m_wheelObjects[0] = new GameObject( "FrontLeftWheels" );
		m_wheelObjects[1] = new GameObject( "FrontRightWheels");
		m_wheelObjects[2] = new GameObject( "RearLeftWheels" );
		m_wheelObjects[3] = new GameObject( "RearRightWheels" );
		m_wheelObjectTransforms = new Transform[4];
	
		for( int childIdx = 0; childIdx < m_wheelObjects.Length; ++childIdx )
		{
			m_wheelObjectTransforms[childIdx] = m_wheelObjects[childIdx].transform;
			// SetWheelOrientation sets the world rotation, and the later parenting keeps the world
			// pose.
			SetWheelOrientation( m_wheelObjectTransforms[childIdx], m_wheelColliderTransforms[childIdx], 0.0f, 0.0f );
		}
		
		foreach ( GameObject wheel in m_wheelObjects )
		{
			wheel.transform.parent = model.transform;
		}
		
		BindWheelsToCommonRoot( m_frontWheels.m_leftWheelObjects, m_wheelObjects[0] );
		BindWheelsToCommonRoot( m_frontWheels.m_rightWheelObjects, m_wheelObjects[1] );
		BindWheelsToCommonRoot( m_rearWheels.m_leftWheelObjects, m_wheelObjects[2] );
		BindWheelsToCommonRoot( m_rearWheels.m_rightWheelObjects, m_wheelObjects[3] );
	}
	
	private void BindWheelsToCommonRoot( GameObject[] wheels, GameObject commonRoot )
	{
		// If no mesh matched, the root keeps its default position and gets no children.
		if( wheels.Length > 0 )
		{
            DebugUtils.Assert(wheels.Length > 0, "No wheels!", true);
			// The root takes the first mesh's position; every matched mesh is then placed at the
			// root with zero local offset and rotation.
			commonRoot.transform.position = wheels[0].transform.position;

			foreach( GameObject wheel in wheels )
			{
				wheel.transform.parent = commonRoot.transform;
				wheel.transform.localPosition = Vector3.zero;
				wheel.transform.localRotation = Quaternion.identity;
			}
		}
	}

	private void Start()
	{
		NumGroundedWheels = 4;
		
		// Gives the third assert a three-key curve. ComputeSteeringCurve immediately reassigns the
		// field.
		m_steeringControlCurve = new AnimationCurve(
		new[]
		{ 
			new Keyframe( 0.0f, 1.0f ),
			new Keyframe( 0.5f, 0.5f),
			new Keyframe( 1.0f, 0.0f)
		});

		DebugUtils.Assert( m_steeringControlCurveMin.keys.Length == c_numSteeringControlKeys, "Number of keys in Max steering control curve is not correct!" );
		DebugUtils.Assert( m_steeringControlCurveMax.keys.Length == c_numSteeringControlKeys, "Number of keys in Min steering control curve is not correct!" );
		DebugUtils.Assert( m_steeringControlCurve.keys.Length == c_numSteeringControlKeys, "Number of keys in steering control curve is not correct!" );

		ComputeSteeringCurve();
		
		// The RequireComponent attribute on the class guarantees this component exists.
		m_carSurface = gameObject.GetComponent<CarSurface> ();
		
		// Setup our side wheel friction
		m_frontWheels.m_leftWheelCollider.center = new Vector3( -m_frontWheelDistFromMiddleX, m_frontWheelHeight, m_frontWheelDistForwards );
		m_frontWheels.m_rightWheelCollider.center = new Vector3( m_frontWheelDistFromMiddleX, m_frontWheelHeight, m_frontWheelDistForwards );

		m_rearWheels.m_leftWheelCollider.center = new Vector3( -m_rearWheelDistFromMiddleX, m_rearWheelHeight, m_rearWheelDistForwards );
		m_rearWheels.m_rightWheelCollider.center = new Vector3( m_rearWheelDistFromMiddleX, m_rearWheelHeight, m_rearWheelDistForwards );

		// Setup wheel suspensions and reset setup to initial values
		for( int i = 0; i < 4; ++i )
		{
			// Ratios of 1 and extra stiffness 0 give the base friction until the first FixedUpdate
			// recomputes it.
			SetWheelInitial( m_wheelCollider[i], m_wheelColliderTransforms[i], m_wheelSetup[i], 1.0f, 1.0f, 0.0f );
		}
		
		// Setup center of mass for stability and handling
		// Higher values cause more sway and bending in corners
		rigidbody.centerOfMass = m_centerOfMass;

		m_engineRPM = m_engineMinRPMClamp;
		m_previousPosition = transform.position;
		m_previousAccelerations.Clear();
		m_previousVelocity = rigidbody.velocity;
	}
		
	#endregion // Setup

	#region Engine tracking

	/// <summary>
	/// Reverse is the requested direction from input. IsReversing is set from measured motion in
	/// FixedUpdate.
	/// </summary>
	public bool	Reverse {
		get { return m_currentReverse; }
		set { m_currentReverse = value; }
	}
	
	public bool	IsReversing {
		get;
		private set;
	}

	public float	Acceleration {
		get { return m_currentAccel; }
		set { m_currentAccel = value; }
	}

	private bool						m_surfaceErrorGenerated;
    /// <summary>
    /// Indexed like the colliders. The properties below return these arrays themselves, so readers
    /// see values that are overwritten on every physics step.
    /// </summary>
    private string[]					m_currentSurfaceNames = new string[4];
    private SurfaceType.SurfaceID[]		m_currentSurfaceIds = new SurfaceType.SurfaceID[4];
	private CarSurface.Surface[]		m_currentSurfaces = new CarSurface.Surface[4];
	private CarSurface					m_carSurface;

	public CarPhysicsProperties.Data	PhysicsData
	{
		get { return m_physicsData; }
		set { m_physicsData = value; }
	}

    public bool PenaltySurfaceActive	{ get; set; }
	/// <summary>
	/// While PenaltySurfaceActive is set, this surface replaces all four wheels' surfaces for grip
	/// and drag.
	/// </summary>
	[SerializeField] private string m_penaltySurfaceName = "Penalty_Surface";

	public string[]						CurrentSurfaceNames
	{
		get { return m_currentSurfaceNames; }
	}

	public SurfaceType.SurfaceID[]		CurrentSurfaceIds
	{
		get { return m_currentSurfaceIds; }
	}
	
	public CarSurface.Surface[]				CurrentSurfaces
	{
		get { return m_currentSurfaces; }
	}
	
	#endregion // Engine tracking
	
	#region Force brake

    /// <summary>
    /// When true, FixedUpdate applies infinite brake after updating the wheels and returns before
    /// surface IDs, torque, drag and metrics are processed.
    /// </summary>
    public bool ForceBrake	{ get; set; }

	#endregion // Force brake

	#region UserInput

	public float	Steering
	{ 
		get { return m_currentSteering; }
		// The physical angle is limited by the smaller of m_steerLock and the speed-based lock,
		// using m_carSpeed from the last physics step. The visible angle is limited only by
		// m_steerLock, so meshes can show more lock than the colliders use.
		set { float steerLockMax = Mathf.Min (m_steerLock, GetSteeringLock () );
				m_currentSteering = Mathf.Clamp(value, -steerLockMax, steerLockMax);
				m_visibleSteering = Mathf.Clamp(value, -m_steerLock, m_steerLock );
		}
	}

	public float	Brake
	{
		get { return m_currentBrake; }
		// Brake is clamped to 0..1; Acceleration is stored unclamped.
		set { m_currentBrake = Mathf.Clamp (value, 0.0f, 1.0f ); }
	}

	public float	Skidding { get { return m_skidding; } set { m_skidding = value; } }

	public bool UsingDRS	{ get { return m_usingDRS; } set { m_usingDRS = value; } }

	/// <summary>
	/// These read values written at the end of FixedUpdate, so they lag by up to a step and freeze
	/// on ForceBrake steps.
	/// </summary>
	public float RPM
	{
		get { return m_metrics.RPM; }
	}

	public int Gear
	{
		get { return m_metrics.Gear; }
	}

	public float Speed
	{
		get { return m_metrics.SpeedMS; }
	}
	
	public CarPhysicsNew.CarMetrics Metrics
	{
		get { return m_metrics; }
	}

	/// <summary>
	/// Tags CarMetrics properties with a group. DisplayName stays empty unless it is set as a named
	/// argument.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class MetricsFieldAttribute : Attribute
	{
		public MetricsFieldAttribute( string groupName )
		{
			DisplayName = string.Empty;
			Group = groupName;
		}
		
		public string DisplayName {
			get; set;
		}
		
		public string Group {
			get; set;
		}		
	}

	#endregion // UserInput

	/// <summary>
	/// Runs per frame. Reverse only recomputes RPM; forward also shifts gears.
	/// </summary>
	private void Update()
	{
		if( IsReversing )
		{
			// In reverse, just compute the engine RPM based on the reverse ratio
			m_engineRPM = ComputeEngineRPM( m_reverseGearRatio, m_reverseGearboxLength );
		}
		else
		{
			if( !m_CalulatedKickDowns )
			{
				m_CalulatedKickDowns = true;
				// In forward, we need to compute the associated engine RPM in each gear 
				// for kick-down management later (e.g. gearing smoothing)
				m_kickDownRPM = new float[m_gearRatio.Length];
				m_kickDownRPM[0] = 0.0f;
				float threshold = m_upShiftThreshold * m_kickDownRPMThresholdFactor;
				for( int i = 1; i < m_gearRatio.Length; ++i )
				{
					// Entry i is the engine RPM in gear i at the wheel speed where gear i-1
					// reaches 94% of the up threshold. With ratios 3 and 2 and a final ratio of 5,
					// gear 0 hits 14100 at 940 wheel RPM, so entry 1 is 940 × 2 × 5 = 9400.
					float wheelRPM = threshold / EngineToWheelRPMRatio( i - 1 );
					m_kickDownRPM[i] = ComputeEngineRPMFromWheelRPM( m_gearRatio[i], m_physicsData.GearboxLength, wheelRPM );
				}
			}
			
			// In forward: core logic to compute current RPM and decide if we need to shift gear
			m_engineRPM = ComputeCurrentEngineRPM();
			ShiftGears();
		}
	}
	
	/// <summary>
	/// Order matters: wheels and surfaces first, then inputs, brakes, torque, drag and metrics.
	/// </summary>
	private void FixedUpdate()
	{
		// Update steering functions
		ComputeSteeringCurve();

		// Reset the skidding value, will be read from updated wheels
		m_skidding = 0.0f;
		
		m_carSpeed = rigidbody.velocity.magnitude;
		float stiffnessSpeed = GetStiffnessSpeed();
		// Computed from the unsquared stiffness speed. At full brake it equals the multiplier at
		// standstill and falls to zero at the cap speed; at 45 of 90 m/s it is 0.75 × the
		// multiplier.
		float brakingStiffness = Mathf.Lerp( 0.0f, ( 1.0f - (stiffnessSpeed*stiffnessSpeed) ) * m_brakingStiffnessMultiplier, m_currentBrake );
		// Squared and scaled here: 0.5 becomes 0.25 × m_sideStiffnessMultiplier.
		stiffnessSpeed *= stiffnessSpeed * m_sideStiffnessMultiplier;
		
		// UpdateWheel increments this for each grounded wheel.
		NumGroundedWheels = 0;
		
		// Calculate the actual level of how much the surface affects the engine output
		m_engineSurfaceDragFactor = Mathf.Lerp( m_carSurface.m_MinimumEffectDrag, 1.0f, PhysicsData.EnginePower );
		m_engineSurfaceThrustFactor = Mathf.Lerp( m_carSurface.m_MinimumEffectGrip, 1.0f, PhysicsData.EnginePower );
	
		float dragInc = 0.0f;
		bool wheelsOffGround = false;
		
		// Update our wheels
		for( int i = 0; i < 4; ++i )
		{
			// The visual transform array is null until SetupWheels runs; UpdateWheel skips visuals
			// in that case.
			m_wheelRotation[i] = UpdateWheel( m_wheelObjectTransforms != null ? m_wheelObjectTransforms[i] : null, 
			                                 (i < 2), 
			                                 m_wheelCollider[i], 
			                                 m_wheelColliderTransforms[i], 
			                                 m_wheelSetup[i], 
			                                 m_wheelRotation[i], 
			                                 GetSideStiffnessForWheel( stiffnessSpeed, brakingStiffness, i ),
			                                 out m_currentSurfaceNames[i], 
			                                 out m_currentSurfaces[i],
			                                 ref dragInc );
			// Only the rear wheels are timed. Either rear wheel exceeding the time triggers the
			// off-ground behaviour, and touching down zeroes that wheel's timer.
			if( i >= 2 )
			{
				if( m_currentSurfaceNames[i] == "Air" || !m_wheelCollider[i].isGrounded )
				{
					m_wheelTimeOffGround[i] += Time.fixedDeltaTime;
					if( m_wheelTimeOffGround[i] > m_timeWheelOffGroundBeforeBrakeTorque )
					{
						wheelsOffGround = true;
					}
				}
				else
				{
					m_wheelTimeOffGround[i] = 0.0f;
				}
			}
		}

		if(ForceBrake)
        {
			SetInfiniteBrake();
			return;
		}
		
		// Process surfaces
		for( int i = 0; i < m_currentSurfaces.Length; i++ )
		{
			// A missing surface or surface type reads as Tarmac for that wheel.
			if(m_currentSurfaces[i] != null && m_currentSurfaces[i].m_type != null)
			{
				m_currentSurfaceIds[i] = m_currentSurfaces[i].m_type.SurfaceEnumID;
				m_surfaceErrorGenerated = false;
			}
			else
			{
				m_currentSurfaceIds[i] = SurfaceType.SurfaceID.Tarmac_Surface;
				if( !m_surfaceErrorGenerated )
				{
					m_surfaceErrorGenerated = true;
				}
			}
		}

		// Add any drag inc
		dragInc *= m_engineSurfaceDragFactor;
		
		// A simulation of rolling resistance, engine braking, and other air resistance
		Vector3 final_drag = (-GetFinalDragCoefficient( PhysicsData )) * rigidbody.velocity * ( m_carSpeed + c_rollingResistanceDragRatio ) * (dragInc + 1.0f);

		// Calculate our inputs
		float steer = m_currentSteering;
		// Acts as a rev limiter: throttle is zero at or above the max clamp.
		float accel = m_engineRPM < m_engineMaxRPMClamp ? m_currentAccel : 0.0f;
		
		float brake = m_currentBrake;
		float kersPower = UsingKERS ? (m_kersPowerBHPMax - m_kersPowerBHPMin) * PhysicsData.KERSPower + m_kersPowerBHPMin : 0.0f;
		
		// Apply steer influence
		m_wheelCollider[0].steerAngle = steer;
		m_wheelCollider[1].steerAngle = steer;
		
		// Determine engine RPM as a normalized value (0.0~1.0)
		float normalizedEngineRPM = m_engineRPM / m_engineMaxRPMClamp;

		// Check forward speed along the car's forward direction
		float forwardSpeed = Vector3.Dot( rigidbody.velocity, transform.forward );
		bool goingForward = forwardSpeed > 0.1f;
		// IsReversing is true when moving backward, stopped, or slower than 0.1 m/s forward, so
		// Update then uses the reverse ratio for RPM.
		IsReversing = forwardSpeed < 0.1f;
		
		// Compute engine output torque in different gears
		float power = 0.0f;
		float tempPower = 0.0f;
		float torque = 0.0f;
		if ( m_currentReverse )
		{
			// Reverse gear handling and throttle only (brake + forward throttle = rear wheel burnout!)
			if ( goingForward )
			{
				brake = 1.0f;
				accel = 0.0f;
			}
			else
			{
				// Use the reverse powerband AS IT IS
				power = m_enginePowerCurve.Evaluate( normalizedEngineRPM ) * (m_engineMaxBHP-m_engineMinBHP+m_engineMinBHP) * m_reversePowerMultiplier;
				tempPower = c_imperialToMetricForceConversion * ( power * c_bhpToImperialTorqueConversion / m_engineRPM ) * accel;
				// The negative ratio makes the reverse torque drive the wheels backward.
				torque = tempPower * -m_reverseGearRatio * GetFinalTorqueRatio( m_reverseGearboxLength );
			}	
		}
		else
		{
			// Forward gears
			power = m_enginePowerCurve.Evaluate( normalizedEngineRPM ) * ( (m_engineMaxBHP-m_engineMinBHP) * PhysicsData.EnginePower + m_engineMinBHP ) + kersPower;
			// Power in bhp becomes lb-ft via × 5252 / RPM, then N·m via × 1.356, then scales by
			// throttle and by launch control in first gear; tempPower holds this engine torque.
			// For example, 500 bhp at 10000 RPM gives 262.6 lb-ft ≈ 356 N·m, and × gear ratio 2 ×
			// final ratio 4.66 ≈ 3318 N·m at the wheels.
			tempPower = c_imperialToMetricForceConversion * ( power * c_bhpToImperialTorqueConversion / m_engineRPM ) * accel *
						( m_currentGear == 0 ? GetLaunchControl () : 1.0f );
			
			torque = tempPower * m_gearRatio[m_currentGear] * GetFinalTorqueRatio( PhysicsData.GearboxLength );
		}
		
		// Apply brakes: can't do anything about brakes when reversing
		if( wheelsOffGround )
		{
			for( int i = 0; i < 4; ++i )
			{
				m_wheelCollider[i].brakeTorque = m_brakeTorqueForWheelOffGround;
			}
		}
		else if ( brake > 0.0f )
		{
			// Below the threshold speed, any brake input locks the wheels instead of scaling the
			// torque.
			if( m_carSpeed < m_infiniteBrakeThreshold )
			{
				SetInfiniteBrake();
			}
			else
			{
				for( int i = 0; i < 4; ++i )
				{
					m_wheelCollider[i].brakeTorque = brake * GetBrakeForce() * (i < 2 ? m_frontBrakeMultiplier : m_rearBrakeMultiplier);
				}
			}
		}
		else
		{
			for( int i = 0; i < 4; ++i )
			{
				m_wheelCollider[i].brakeTorque = 0.0f;
			}			
		}
		
		// Apply motor torque
		if( !wheelsOffGround )
		{
			// Turn off our front wheels altogether
			m_wheelCollider[0].motorTorque = 0.0f; 
			m_wheelCollider[1].motorTorque = 0.0f;
			
			// The torque is split evenly between the two rear wheels.
			m_wheelCollider[2].motorTorque = torque / 2.0f; 
			m_wheelCollider[3].motorTorque = torque / 2.0f;
		}

		// Add in our final drag
		rigidbody.AddForce( final_drag );

		// Update our metrics
		UpdateMetrics( torque, tempPower, final_drag );
	}

	/// <summary>
	/// Each later step's brake branch overwrites this value.
	/// </summary>
	private void SetInfiniteBrake()
	{
		for( int i = 0; i < 4; ++i )
		{
			m_wheelCollider[i].brakeTorque = float.MaxValue;
		}	
	}
	
	// Right now this just does core shifting and kick down logic
	// Maybe in the future we could smoothly interpolate engine power between gears for better gear management
	private void ShiftGears()
	{
		if( m_engineRPM >= m_upShiftThreshold )
		{
			int newGear = m_currentGear;
			for( int i = 0; i < m_gearRatio.Length; ++i )
			{
				float newRPM = ComputeEngineRPM( i );
				if( newRPM < m_upShiftThreshold )
				{
					newGear = i;
					break;
				}
			}
			
			m_currentGear = newGear;
		}
		
		if( m_engineRPM <= m_downShiftThreshold )
		{
			int newGear = m_currentGear;
			for( int i = (m_gearRatio.Length-1); i >= 0; --i )
			{
				float newRPM = ComputeEngineRPM( i );
				if( newRPM > m_downShiftThreshold )
				{
					newGear = i;
					break;
				}
			}

			m_currentGear = newGear;
		}
		
		// Added below to reproduce a feature I call "Kick Down"
		// In a gearbox on a standard Diesel car, accelerating from a stop will not result in you being in 1st gear by the time your car is moving quickly
		// What happens is that you are in some gear, and when you hit the kick down threshold (it's RPM based), you get down one gear.
		// Since this is diesel and on accel, when you are at a low RPM the engine power is maxed out,
		// you'll get a nice "kick" in the car because you now have more torque and power in this lower gear.
		// This little but of logic reproduces this feature, so if we are accelerating and the RPM is lower than a gear's "kick-down" RPM then we need
		// to shift down one more gear as well as the shift threshold logic above.
		
		// Only do this shift down if we are in a higher gear (otherwise we assume we are in 1st)
		// Also, only do this if we are not breaking (so we don't get engine braking)
		if( m_currentAccel > 0.0f && m_currentBrake == 0.0f && m_currentGear > 0 && ComputeCurrentEngineRPM() < m_kickDownRPM[m_currentGear] )
		{
			--m_currentGear;
		}
	}

	/// <summary>
	/// Returns the accumulated visual spin angle. It also updates m_skidding, NumGroundedWheels and
	/// dragFactor as side effects.
	/// </summary>
	private float UpdateWheel( Transform wheelObjectTransform, bool isFrontWheel, WheelCollider collider, Transform wheelTransform, Wheels wheelSetup, 
							   float wheelRotate, float sideStiffness, out string surfaceName, out CarSurface.Surface surface, ref float dragFactor )
	{
		// Assume we are in the air
		string surfaceMaterialName = "Air";
		
		// Perform ground test
		WheelHit hit;
		if( collider.GetGroundHit( out hit ) )
		{
			// The ground collider's name is the key passed to CarSurface.GetSurface.
			surfaceMaterialName = hit.collider.name;
			// Each wheel reduces the running skid value by the threshold, then takes the larger of
			// that and its own sideways slip. For example, 7 drops to 2 and a slip of 3 gives 3;
			// values under 5 drop to 0.
			float newSkidding = Mathf.Max( m_skidding, m_skidThreshold ) - m_skidThreshold;
			m_skidding = Mathf.Max( newSkidding, Mathf.Abs( hit.sidewaysSlip ) );
			
			++NumGroundedWheels;
		}
		
		// Reset the surface to default
		surfaceName = surfaceMaterialName;
		surface = m_carSurface.GetSurface( surfaceName );

        // If we are in pole or on the penalty grid, overide the surface
        CarSurface.Surface thisSurface = PenaltySurfaceActive ? m_carSurface.GetSurface(m_penaltySurfaceName) : surface;
        // Both axles use the surface's rear forward ratio, blended toward 1 by the thrust factor:
        // a ratio of 0.6 with factor 0.5 gives 0.8. Side grip is taken per axle without blending.
        float fwdgriplerp = UseTrackSurfaceEffects ? Mathf.Lerp( 1.0f, thisSurface.m_gripRatioFwd_rear, m_engineSurfaceThrustFactor ) : 1.0f;
		float sideGripRatio = UseTrackSurfaceEffects ? ( isFrontWheel ? thisSurface.m_gripRatioSide_front : thisSurface.m_gripRatioSide_rear ) : 1.0f;

		SetWheel( collider, wheelTransform, wheelSetup, fwdgriplerp, sideGripRatio, sideStiffness );

		dragFactor += thisSurface.m_dragFactorPerWheel;

		if(ScaledPerformanceManager.CurrentSettings.CarAnimateWheels && wheelObjectTransform != null)
		{
			// Only wheels whose collider steers, the front ones, turn visually, and they use the
			// visible angle.
			SetWheelOrientation( wheelObjectTransform, wheelTransform, wheelRotate, collider.steerAngle != 0.0f ? m_visibleSteering : 0.0f );
		}
		// rpm × 6 gives degrees per second (360 / 60). For example, 600 rpm over a 0.02 s step
		// adds 72°.
		wheelRotate += collider.rpm * 6.0f * Time.fixedDeltaTime;
		
		return wheelRotate;
	}
	
	private void SetWheelOrientation( Transform wheel, Transform sourceWheel, float wheelRotation, float steerAngle )
	{
		// Applies spin about X and steer about Y within the collider transform's frame.
		wheel.rotation = sourceWheel.rotation * Quaternion.Euler( wheelRotation, steerAngle, 0.0f);
	}
	
	/// <summary>
	/// Abs keeps RPM positive when the wheels turn backward. For example, 500 wheel RPM × 2 × 4.66
	/// ≈ 4660, inside the clamp.
	/// </summary>
	private float ComputeEngineRPMFromWheelRPM( float ratio, float gearBoxLength, float wheelRPM )
	{
		// Determine wheel RPM based on speed, which is simply wheel linear velocity / circumference * 60.0
		return Mathf.Clamp( Mathf.Abs( wheelRPM * ratio * GetFinalTorqueRatio( gearBoxLength ) ), m_engineMinRPMClamp, m_engineMaxRPMHardClamp );		
	}
	
	/// <summary>
	/// Engine RPM per wheel RPM in that gear; dividing engine RPM by it gives wheel RPM.
	/// </summary>
	private float EngineToWheelRPMRatio( int gear )
	{
		return m_gearRatio[gear] * GetFinalTorqueRatio( m_physicsData.GearboxLength );
	}
	
	// Based on the average of both rear wheels
	private float GetWheelRPM()
	{
		// Speed = revolutions / second
		// RPM = revolutions / minute
		
		// so
		// RPM = ( revolutions / second*60 )
		// RPM = speed in revolutions per second * 60
		
		// revolutions / second = rotational velocity of a wheel in Degrees, so
		// Degrees / Second -> Degrees / 360
		// Degrees / 360 -> Revolutions / Second
		// Revolutions / Second * 60 -> Revolutions / Minute
		// Degrees / Second / 360 * 60 = Degrees / Second / 6 = RPM
		
		return ( m_wheelCollider[2].rpm + m_wheelCollider[3].rpm ) / 2.0f;		
	}
	
	/// <summary>
	/// Uses the current gear with the setup's gearbox length.
	/// </summary>
	private float ComputeCurrentEngineRPM()
	{
		return ComputeEngineRPM( m_currentGear );
	}
	
	private float ComputeEngineRPM( float ratio, float gearBoxLength )
	{
		return ComputeEngineRPMFromWheelRPM( ratio, gearBoxLength, GetWheelRPM() );
	}
	
	private float ComputeEngineRPM( int gear )
	{
		return ComputeEngineRPMFromWheelRPM( m_gearRatio[gear], m_physicsData.GearboxLength, GetWheelRPM() );
	}
	
	/// <summary>
	/// Linear in gearboxLength: 0 gives m_finalMinTorqueRatio and 1 gives m_finalTorqueRatio.
	/// </summary>
	private float GetFinalTorqueRatio( float gearboxLength )
	{
		return (m_finalTorqueRatio-m_finalMinTorqueRatio)*gearboxLength+m_finalMinTorqueRatio;
	}
	
	#region Drag / Downforce / Vehicle Forces
	private float GetBodyDragCoefficient( CarPhysicsProperties.Data data )
	{
		return ( m_dragBodyMax - m_dragBodyMin ) * (1.0f - data.BodyDrag) + m_dragBodyMin;
	}

	private float GetFrontWingDragCoefficient( CarPhysicsProperties.Data data )
	{
		return ( m_dragFrontWingMax - m_dragFrontWingMin ) * (1.0f - data.FrontWingDrag) + m_dragFrontWingMin;
	}

	private float GetRearWingDragCoefficient( CarPhysicsProperties.Data data )
	{
		// DRS swaps in its own rear-wing drag setting.
		return ( m_dragRearWingMax - m_dragRearWingMin ) * (1.0f - GetCurrentRearDrag( data )) + m_dragRearWingMin;
	}
	
	private float GetBrakeForce()
	{
		// BrakeForce 0.5 gives (3500 - 1500) × 0.5 + 1500 = 2500.
		return (m_brakingForceMax-m_brakingForceMin)*PhysicsData.BrakeForce+m_brakingForceMin;
	}
	
	private float GetLaunchControl()
	{
		return ( m_launchControlMax - m_launchControlMin ) * PhysicsData.TractionControl + m_launchControlMin;
	}
	
	private float GetSteeringLock()
	{
		// Negative below the min speed and above 1 past the max speed; the curve's end values then
		// apply.
		float normalisedCarSpeed = ( m_carSpeed - m_minSteerLockCurveSpeed ) / ( m_maxSteerLockCurveSpeed - m_minSteerLockCurveSpeed );
		
		// more downforce == tighter turns
		return Mathf.Clamp(
						m_steeringControlCurve.Evaluate( normalisedCarSpeed ) * m_steerLockCurve + 
						GetStiffnessSpeed() * m_steerCurveDownForceInfluence * PhysicsData.FrontWingDownforce, 
						0.0f,
						m_steerLockCurve );
	}
	
	public float GetFinalDragCoefficient( CarPhysicsProperties.Data data )
	{
		// Sum of body, front and rear coefficients, reduced 10% while slipstreaming.
		return ( GetBodyDragCoefficient( data ) + GetFrontWingDragCoefficient( data ) + GetRearWingDragCoefficient( data ) ) * SlipstreamDragReduction;
	}
	
	/// <summary>
	/// Within this class, the downforce values feed GetSideStiffnessForWheel as stiffness rather
	/// than being applied as a force.
	/// </summary>
	public float GetFinalFrontDownforce()
	{
		return GetBodyDownforce() + GetFrontDownforce();
	}
	
	public float GetFinalRearDownforce()
	{
		return GetBodyDownforce() + GetRearDownforce();
	}
	
	private float GetBodyDownforce()
	{
		return ( m_downforceBodyMax - m_downforceBodyMin ) * PhysicsData.BodyDownforce + m_downforceBodyMin;
	}
	
	private float GetFrontDownforce()
	{
		return ( m_downforceFrontWingMax - m_downforceFrontWingMin ) * PhysicsData.FrontWingDownforce + m_downforceFrontWingMin;
	}
	
	private float GetRearDownforce()
	{
		return ( m_downforceRearWingMax - m_downforceRearWingMin ) * GetCurrentRearDownforce() + m_downforceRearWingMin;
	}
	
	private float GetCurrentRearDrag( CarPhysicsProperties.Data data )
	{
		return UsingDRS ? data.DRSRearWingDrag : data.RearWingDrag;
	}
	
	private float GetCurrentRearDownforce()
	{
		// DRS swaps in its own rear-wing downforce setting.
		return UsingDRS ? PhysicsData.DRSRearWingDownforce : PhysicsData.RearWingDownforce;
	}
	#endregion // Drag / Downforce / Vehicle Forces
	
	#region Stiffness, Grip Ratios and Downforce
	/// <summary>
	/// For example, at 45 of 90 m/s with multiplier 1, stiffness speed is 0.25. A front downforce
	/// of 0.5 gives 0.125, plus braking 0, minus (1 × 2 - 1) at grip 1, so -0.875. That value is
	/// added to the base stiffness in SetWheel.
	/// </summary>
	private float GetSideStiffnessForWheel( float stiffnessSpeed, float brakingStiffness, int i )
	{
		bool isFront = i < 2;
		
		float sideStiffness = stiffnessSpeed * ( isFront ? GetFinalFrontDownforce() : GetFinalRearDownforce() );
		if( isFront )
		{
			sideStiffness += brakingStiffness - ( GetFrontGrip() * 2.0f - 1.0f );
			
			// Determine whether to use a user specified low speed curve or the default boost
			if ( m_lowSpeedBonusVersusSpeed.keys.Length < 2 )
			{
				// Lerp(mod, stiffness, speed / threshold): at 10 of 20 m/s the result is midway
				// between 10 and the computed stiffness.
				if( m_carSpeed < m_lowSpeedHaldingThreshold )
				{
					sideStiffness = Mathf.Lerp( m_lowSpeedHaldingStiffnessMod, sideStiffness, m_carSpeed / m_lowSpeedHaldingThreshold );
				}
			}
			else
			{
				sideStiffness += m_lowSpeedBonusVersusSpeed.Evaluate( m_carSpeed );
			}
			
		}
		else
		{
			sideStiffness -= GetRearGrip() * 2.0f - 1.0f; 
		}
			
		return sideStiffness;
	}
	
	private float GetRearGrip()
	{
		// Any positive throttle switches the rear tyres to their throttle grip value.
		return m_currentAccel > 0.0f ? GetRearTyreGripThrottle() : GetRearTyreGrip();
	}
	
	private float GetFrontGrip()
	{
		// Brake input 0..1 blends the front grip from normal to braking.
		return Mathf.Lerp( GetFrontTyreGrip(), GetFrontTyreGripBrake(), m_currentBrake );
	}
	
	private float GetRearTyreGripThrottle()
	{
		return ( m_gripRearTyreThrottleMax - m_gripRearTyreThrottleMin ) * ( 1.0f - PhysicsData.RearTyreGripThrottle ) + m_gripRearTyreThrottleMin;
	}
	
	private float GetRearTyreGrip()
	{
		return ( m_gripRearTyreMax - m_gripRearTyreMin ) * ( 1.0f - PhysicsData.RearTyreWear ) + m_gripRearTyreMin;
	}
	
	private float GetFrontTyreGripThrottle()
	{
		return ( m_gripFrontTyreThrottleMax - m_gripFrontTyreThrottleMin ) * ( 1.0f - PhysicsData.FrontTyreGripThrottle ) + m_gripFrontTyreThrottleMin;
	}
	
	private float GetFrontTyreGripBrake()
	{
		return ( m_gripFrontTyreBrakeMax - m_gripFrontTyreBrakeMin ) * ( 1.0f - PhysicsData.FrontTyreGripBraking ) + m_gripFrontTyreBrakeMin;
	}
	
	private float GetFrontTyreGrip()
	{
		return ( m_gripFrontTyreMax - m_gripFrontTyreMin ) * ( 1.0f - PhysicsData.FrontTyreWear ) + m_gripFrontTyreMin;
	}
	#endregion // Stiffness, Grip Ratios and Downforce
	
	#region Steering control curves
	private float GetStiffnessSpeed()
	{
		// Returns 0 at standstill and 1 at or above the cap.
		return Mathf.Clamp01( m_carSpeed / m_sideStiffnessSpeedCap );
	}	
	
	private void ComputeSteeringCurve()
	{
		// Assigns by reference, so both fields then share one curve object.
		m_steeringControlCurve = m_steeringControlCurveMax;
	}
	
	/// <summary>
	/// Keyframe is a struct, so the blended copy is returned; time, value and both tangents are
	/// interpolated.
	/// </summary>
	private Keyframe BlendKeys( Keyframe blendedKey, Keyframe minKey, Keyframe maxKey, float blendValue )
	{
		blendedKey.inTangent = Mathf.Lerp( minKey.inTangent, maxKey.inTangent, blendValue );
		blendedKey.outTangent = Mathf.Lerp( minKey.outTangent, maxKey.outTangent, blendValue );
		blendedKey.time = Mathf.Lerp( minKey.time, maxKey.time, blendValue );
		blendedKey.value = Mathf.Lerp( minKey.value, maxKey.value, blendValue );
		return blendedKey;
	}	
	#endregion // Steering control curves
	
	#region Metrics tracking
	
	[Serializable]
	public struct CarMetrics
	{
		[MetricsField( "Engine", DisplayName = "Speed in km/h" )] public float SpeedKMH { get; set; }
		[MetricsField( "Engine", DisplayName = "Speed in mph" )] public float SpeedMPH { get; set; }
		[MetricsField( "Engine", DisplayName = "Speed in m/s" )] public float SpeedMS { get; set; }
		[MetricsField( "Engine" )] public float RPM { get; set; }
		[MetricsField( "Engine" )] public int Gear { get; set; }
		[MetricsField( "Controls" )] public float Throttle { get; set; }
		[MetricsField( "Controls" )] public float Brake { get; set; }
		[MetricsField( "Controls" )] public float Steering { get; set; }

		/// <summary>
		/// Zeroes every field. Gear returns to 0 here, although UpdateMetrics reports first gear as
		/// 1.
		/// </summary>
		public void Reset()
		{
			SpeedKMH = 0.0f;
			SpeedMS = 0.0f;
			SpeedMPH = 0.0f;
			RPM = 0.0f;
			Gear = 0;
			Throttle = 0.0f;
			Brake = 0.0f;
			Steering = 0.0f;
		}
	}
	
	private void UpdateMetrics( float wheelTorque, float engineTorque, Vector3 drag )
	{
		m_metrics.Throttle = m_currentAccel;
		m_metrics.Steering = m_currentSteering;
		m_metrics.Brake = m_currentBrake;
		// The gear is reported one-based.
		m_metrics.Gear = m_currentGear + 1;
		
		m_metrics.RPM = m_engineRPM;
		m_metrics.SpeedMS = m_carSpeed;
		// For example, 50 m/s is about 111.8 mph and 180 km/h.
		m_metrics.SpeedMPH = m_carSpeed * c_metersPerSecondToMPerHour;
		m_metrics.SpeedKMH = m_carSpeed * c_metersPerSecondToKmPerHour;
	}

	#endregion // Metrics tracking
}
