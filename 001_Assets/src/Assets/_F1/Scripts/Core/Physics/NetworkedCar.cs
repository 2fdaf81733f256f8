/*
 * Drives a car's rigidbody from queued network state packages and writes the car's own rigidbody
 * state into an outgoing state object. In FixedUpdate, once both UpdateQueue and OutgoingState are
 * assigned, it drains the queue and keeps the newest and previous packages. It measures how old
 * the newest package is against a physics clock mapped onto the network clock. PredictionMethod
 * then picks one of several routines that move the rigidbody toward an extrapolated pose. The
 * nested NetworkSaveData records packages with their local arrival times between StartSave and
 * EndSave, and replays them through a separate queue between StartPlayBack and EndPlayBack. It can
 * also store predicted points, round-trip everything through XML, and draw it as editor gizmos.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using MicroF1.GameData;
using UnityEngine;

/// <summary>
/// WritePositionInfo reads the track progress from this CarLap, which Awake fetches without a null
/// check.
/// </summary>
[RequireComponent( typeof( CarLap ) )]
public class NetworkedCar : MonoBehaviour {
	private const string c_drivingWrongWayID = "id_hud_wrong_way";
	private const string c_stoppedDrivingID = "id_hud_stopped";

	private const float c_localFastFlashInterval = 0.07f;
	private const float c_localSlowFlashInterval = 0.07f;

	private const float c_remoteFastFlashInterval = 0.13f;
	private const float c_remoteSlowFlashInterval = 0.13f;

	private const int c_dataTooOldThreshold = 2000;

	/// <summary>
	/// Step added to m_packageBlend. A new package resets the blend to 0.25, so blending runs at
	/// 0.25, 0.5 and 0.75 and stops once the value reaches 1.
	/// </summary>
	private const float m_packageBlendRate = 0.25f;

	/// <summary>
	/// Raised only during playback, each time the replay index moves to another package, with that
	/// package's position, rotation and sent timestamp.
	/// </summary>
	public event Action<Vector3, Quaternion, int> OnUpdateReceived;

	public bool IsGhost {
		get;
		set;
	}

	public bool IsLocal {
		get;
		set;
	}

	/// <summary>
	/// One recorded simulation step. It holds the rigidbody pose after the step, the newest package
	/// position, the offset from that package to the prediction, the package timestamp, and the
	/// Update and FixedUpdate counters at that moment.
	/// </summary>
	private struct GeneratedTrackPoint {
		public Vector3 point;
		public Vector3 diffFromPackagePosToPoint;
		public Vector3 packagePoint;
		public int time;
		public int frameNumber;
		public int fixedFrameNumber;
		public Quaternion rotation;
	};

	/// <summary>
	/// One recorded prediction. extrapolateTime holds whatever debug_RecordStep receives; the
	/// blending path passes the package age in milliseconds.
	/// </summary>
	private struct PredictedTrackPoint {
		public float extrapolateTime;
		public Vector3 position;
		public Quaternion rotation;
		public Vector3 velocity;
	};

	/// <summary>
	/// Recording and replay store for received packages. It moves through save, then playback, and
	/// keeps its own replay clock in milliseconds.
	/// </summary>
	private class NetworkSaveData {
		/// <summary>
		/// After EndSave these hold the sent timestamps of the first and last package. After
		/// DeserialiseFromString, start is 0 and end is the last relative receive time.
		/// </summary>
		private int m_networkTimeAtStart;
		private int m_networkTimeAtEnd;


		/// <summary>
		/// Parallel lists. Entry i of m_networkUpdateTimes is the local network timestamp at the
		/// moment package i was taken off the queue.
		/// </summary>
		private List<NormalCarData> m_networkUpdateQueue;
		private List<int> m_networkUpdateTimes;
		
		private List<GeneratedTrackPoint> m_generatedTrackPoint;
		private List<PredictedTrackPoint> m_predictedTrackPoints;

		private int m_currentTime;
		
		/// <summary>
		/// Index of the package whose receive time the replay clock most recently passed; Update
		/// moves it forward at most one step per call.
		/// </summary>
		private int m_currentListIndex;

		private bool m_isSaveInProgress;
		private bool m_isPlayBackInProgress;
		/// <summary>
		/// Set only by ClearGeneratedData and never cleared in this class. Once set, playback also
		/// records points, and each playback loop wipes them.
		/// </summary>
		private bool m_shouldGenerateData;

		public NetworkSaveData() {

			Reset();
		}

		public int CurrentIndex {
			get { return m_currentListIndex; }
			set { m_currentListIndex = value; }
		}

		public int CurrentTime {
			get { return m_currentTime; }
			set { m_currentTime = value; }
		}

		public int StartTime {
			get { return m_networkTimeAtStart; }
		}

		public int EndTime {
			get { return m_networkTimeAtEnd; }
		}

		public List<NormalCarData> NetworkUpdateQueue {
			get { return m_networkUpdateQueue; }
		}

		public List<int> NetworkUpdateTimes {
			get { return m_networkUpdateTimes; }
		}

		public List<GeneratedTrackPoint> GeneratedTrackPoint {
			get { return m_generatedTrackPoint; }
		}

		public List<PredictedTrackPoint> PredictedTrackPoints {
			get { return m_predictedTrackPoints; }
		}

		/// <summary>
		/// Allocates new lists instead of clearing the old ones and leaves the three flags
		/// unchanged, so StartSave sets its flag after this call.
		/// </summary>
		private void Reset() {
			m_networkTimeAtStart = 0;
			m_networkTimeAtEnd = 0;

			m_currentTime = 0;
			m_currentListIndex = 0;

			m_networkUpdateQueue = new List<NormalCarData>();
			m_networkUpdateTimes = new List<int>();
			m_generatedTrackPoint = new List<GeneratedTrackPoint>();
			m_predictedTrackPoints = new List<PredictedTrackPoint>();
		}

		public int GetNumPackages() {
			return m_networkUpdateQueue.Count;
		}

		/// <summary>
		/// Discards any earlier recording before capturing starts.
		/// </summary>
		public void StartSave() {

			Reset();

			m_isSaveInProgress = true;
		}

		/// <summary>
		/// Needs at least one recorded package, because indexing an empty list throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public void EndSave() {

			m_isSaveInProgress = false;

			m_networkTimeAtStart = m_networkUpdateQueue[0].Timestamp;
			m_networkTimeAtEnd = m_networkUpdateQueue[m_networkUpdateQueue.Count - 1].Timestamp;

			DebugUtils.LogDebug( "Start Time: " + m_networkTimeAtStart );
			DebugUtils.LogDebug( "End Time: " + m_networkTimeAtEnd );

		}

		/// <summary>
		/// Starts the replay clock at the first receive time, so at least one recorded time must
		/// exist.
		/// </summary>
		public void StartPlayBack() {

			m_isSaveInProgress = false;
			m_isPlayBackInProgress = true;

			m_currentListIndex = 0;
			m_currentTime = m_networkUpdateTimes[0];
		}

		public void EndPlayBack() {
			m_isPlayBackInProgress = false;

		}

		public void ClearGeneratedData() {
			m_generatedTrackPoint.Clear();
			m_predictedTrackPoints.Clear();

			m_shouldGenerateData = true;
		}

		/// <summary>
		/// Emits three sibling elements with no single root element. Every time is made relative to
		/// the first receive time. For example, receive times 5000 and 5040 become 0 and 40, and a
		/// sent time of 4950 becomes -50. An empty recording throws when rootTime is read, before
		/// anything is written.
		/// </summary>
		public string SerialiseToString() {
			int arrayLength = m_networkUpdateQueue.Count;
			int i;
			int rootTime = m_networkUpdateTimes[0];

			System.Text.StringBuilder xmlString = new System.Text.StringBuilder();

			xmlString.AppendLine( "<packets>" );

			if( arrayLength > 0 ) {

				for( i = 0 ; i < arrayLength ; i++ ) {
					NormalCarData data = m_networkUpdateQueue[i];

					// The acceleration attribute is always written as 0. Vectors use invariant
					// culture, while the integer and float fields use the current culture,
					// matching how the Parse helpers read them back.
					xmlString.AppendLine(
						string.Format(
							"\t<packet packetid=\"{0}\" receivedtime=\"{1}\" senttime=\"{2}\" pos=\"{3}\" velocity=\"{4}\" acceleration=\"{5}\" rotation=\"{6}\" angular=\"{7}\" />",
							i.ToString(),
							( m_networkUpdateTimes[i] - rootTime ).ToString(),
							( data.Timestamp - rootTime ).ToString(),
							Serialize( data.Position ),
							Serialize( data.Velocity ),
							0.0f,
							Serialize( data.Rotation ),
							Serialize( data.AngularVelocity )
						) );
				}
			}

			xmlString.AppendLine( "</packets>" );

			xmlString.AppendLine( "<generated_points>" );

			arrayLength = m_generatedTrackPoint.Count;

			if( arrayLength > 0 ) {

				for( i = 0 ; i < arrayLength ; i++ ) {
					GeneratedTrackPoint data = m_generatedTrackPoint[i];

					// diffmag is written for reading only; DeserialiseFromString does not read it
					// back.
					xmlString.AppendLine(
						string.Format(
							"\t<points timeoflatestpacket=\"{0}\" posinworld=\"{1}\" packagepointposinworld=\"{2}\" difffromlatestpacket=\"{3}\" diffmag=\"{4}\" rotation=\"{5}\" update_frame=\"{6}\" fixed_update_frame=\"{7}\"/>",
							( data.time - rootTime ).ToString(),
							Serialize( data.point ),
							Serialize( data.packagePoint ),
							Serialize( data.diffFromPackagePosToPoint ),
							data.diffFromPackagePosToPoint.magnitude.ToString(),
							Serialize( data.rotation ),
							data.frameNumber,
							data.fixedFrameNumber )
						);
				}
			}

			xmlString.AppendLine( "</generated_points>" );

			xmlString.AppendLine( "<extrapolated_points>" );

			arrayLength = m_predictedTrackPoints.Count;

			if( arrayLength > 0 ) {

				for( i = 0 ; i < arrayLength ; i++ ) {
					PredictedTrackPoint data = m_predictedTrackPoints[i];

					xmlString.AppendLine(
						string.Format(
							"\t<points extrapolatetime=\"{0}\" position=\"{1}\" rotation=\"{2}\" velocity=\"{3}\" />",
							data.extrapolateTime.ToString(),
							Serialize( data.position ),
							Serialize( data.rotation ),
							Serialize( data.velocity )
							)
						);
				}
			}

			xmlString.AppendLine( "</extrapolated_points>" );

			return xmlString.ToString();
		}

		/// <summary>
		/// l_Root must be the element that holds the packets, generated_points and
		/// extrapolated_points children, because the XPath queries are relative to it. Any missing
		/// attribute falls back to 0, a zero vector or the identity rotation. NormalCarData is
		/// rebuilt from separate component fields.
		/// </summary>
		public void DeserialiseFromString( XmlNode l_Root ) {

			Reset();

			foreach( XmlNode packets in l_Root.SelectNodes( "packets/packet" ) ) {
				
				NormalCarData data = new NormalCarData();

				m_networkUpdateTimes.Add( ParseIntAttribute( packets.Attributes["receivedtime"] ) );

				data.Timestamp = ParseIntAttribute( packets.Attributes["senttime"] );

				Vector3 position = ParseVector3Attribute( packets.Attributes["pos"] );
				Vector3 velocity = ParseVector3Attribute( packets.Attributes["velocity"] );
				Quaternion rotation = ParseQuaternionAttribute( packets.Attributes["rotation"] );
				Vector3 angular = ParseVector3Attribute( packets.Attributes["angular"] );

				data.PosX = position.x;
				data.PosY = position.y;
				data.PosZ = position.z;

				data.VelX = velocity.x;
				data.VelY = velocity.y;
				data.VelZ = velocity.z;

				data.RotX = rotation.x;
				data.RotY = rotation.y;
				data.RotZ = rotation.z;
				data.RotW = rotation.w;

				data.AngularVelX = angular.x;
				data.AngularVelY = angular.y;
				data.AngularVelZ = angular.z;

				m_networkUpdateQueue.Add( data );
			}

			foreach( XmlNode generatedPoints in l_Root.SelectNodes( "generated_points/points" ) ) {
				GeneratedTrackPoint point = new GeneratedTrackPoint();

				point.time = ParseIntAttribute( generatedPoints.Attributes["timeoflatestpacket"] );

				point.point = ParseVector3Attribute( generatedPoints.Attributes["posinworld"] );
				point.packagePoint = ParseVector3Attribute( generatedPoints.Attributes["packagepointposinworld"] );
				point.diffFromPackagePosToPoint = ParseVector3Attribute( generatedPoints.Attributes["difffromlatestpacket"] );

				point.rotation = ParseQuaternionAttribute( generatedPoints.Attributes["rotation"] );

				point.frameNumber = ParseIntAttribute( generatedPoints.Attributes["update_frame"] );
				point.fixedFrameNumber = ParseIntAttribute( generatedPoints.Attributes["fixed_update_frame"] );

				m_generatedTrackPoint.Add( point );
			}

			foreach( XmlNode extrapolatedPoints in l_Root.SelectNodes( "extrapolated_points/points" ) ) {
				PredictedTrackPoint point = new PredictedTrackPoint();

				point.extrapolateTime = ParseFloatAttribute( extrapolatedPoints.Attributes["extrapolatetime"] );

				point.position = ParseVector3Attribute( extrapolatedPoints.Attributes["position"] );
				point.rotation = ParseQuaternionAttribute( extrapolatedPoints.Attributes["rotation"] );
				point.velocity = ParseVector3Attribute( extrapolatedPoints.Attributes["velocity"] );

				m_predictedTrackPoints.Add( point );
			}

			// Times are already relative here, so the start is 0. With no packets, reading index
			// Count - 1 throws. If the last relative time is 0 (for example, a single packet), the
			// outer StartPlayBack will refuse to play.
			m_networkTimeAtStart = 0;
			m_networkTimeAtEnd = m_networkUpdateTimes[m_networkUpdateTimes.Count - 1];
		}

		private static string Serialize( Vector3 value ) {
			return string.Format( CultureInfo.InvariantCulture, "({0}, {1}, {2})", value.x, value.y, value.z );
		}

		private static string Serialize( Quaternion value ) {
			return string.Format( CultureInfo.InvariantCulture, "({0}, {1}, {2}, {3})", value.x, value.y, value.z, value.w );
		}

		/// <summary>
		/// Splitting on parentheses, commas and spaces with RemoveEmptyEntries turns "(1, 2, 3, 4)"
		/// into four number strings. A value with fewer than four parts throws
		/// IndexOutOfRangeException.
		/// </summary>
		private static Quaternion ParseQuaternionAttribute( XmlAttribute l_Attribute ) {
			if( l_Attribute != null ) {
				string values = l_Attribute.Value;

				string[] temp = values.Split(
					new string[] {
					"(",
					")",
					",",
					" "
				},
					StringSplitOptions.RemoveEmptyEntries );

				return new Quaternion(
					float.Parse( temp[0], CultureInfo.InvariantCulture ),
					float.Parse( temp[1], CultureInfo.InvariantCulture ),
					float.Parse( temp[2], CultureInfo.InvariantCulture ),
					float.Parse( temp[3], CultureInfo.InvariantCulture )
					);
			}

			return Quaternion.identity;
		}

		/// <summary>
		/// Same splitting as the quaternion parser, but reads three components and returns a zero
		/// vector when the attribute is absent.
		/// </summary>
		private static Vector3 ParseVector3Attribute( XmlAttribute l_Attribute ) {
			if( l_Attribute != null ) {
				string values = l_Attribute.Value;

				string[] temp = values.Split(
					new string[] {
					"(",
					")",
					",",
					" "
				},
					StringSplitOptions.RemoveEmptyEntries );

				return new Vector3(
					float.Parse( temp[0], CultureInfo.InvariantCulture ),
					float.Parse( temp[1], CultureInfo.InvariantCulture ),
					float.Parse( temp[2], CultureInfo.InvariantCulture )
					);
			}

			return Vector3.zero;
		}

		/// <summary>
		/// Parses with the current culture, the same culture used by ToString in SerialiseToString.
		/// </summary>
		private static float ParseFloatAttribute( XmlAttribute l_Attribute ) {
			if( l_Attribute != null ) {
				return float.Parse( l_Attribute.Value );
			}

			return 0.0f;
		}

		private static int ParseIntAttribute( XmlAttribute l_Attribute ) {
			if( l_Attribute != null ) {
				return int.Parse( l_Attribute.Value );
			}

			return 0;
		}

		public bool IsPlayBackInProgress() {
			return m_isPlayBackInProgress;
		}

		public bool IsSaveInProgress() {
			return m_isSaveInProgress;
		}

		/// <summary>
		/// Mirrors the condition inside the two point Add overloads. Points are stored while
		/// saving, or while playing back after ClearGeneratedData has been called.
		/// </summary>
		public bool ShouldStoreGeneratedData() {
			return ( m_shouldGenerateData && m_isPlayBackInProgress ) || m_isSaveInProgress;
		}

		/// <summary>
		/// Stores the package unconditionally; UpdateTransform calls this only while a save is in
		/// progress.
		/// </summary>
		public void Add( NormalCarData l_Package, int l_Time ) {
			m_networkUpdateQueue.Add( l_Package );
			m_networkUpdateTimes.Add( l_Time );
		}

		public void Add( GeneratedTrackPoint l_Point ) {
			if( ( m_shouldGenerateData && m_isPlayBackInProgress ) || m_isSaveInProgress ) {
				m_generatedTrackPoint.Add( l_Point );
			}
		}

		public void Add( PredictedTrackPoint l_Point ) {
			if( ( m_shouldGenerateData && m_isPlayBackInProgress ) || m_isSaveInProgress ) {
				m_predictedTrackPoints.Add( l_Point );
			}
		}

		/// <summary>
		/// Returns an empty NormalCarData and time 0 when the index is past the end or a save is
		/// running. Negative indices are not checked.
		/// </summary>
		public void GetPackageAtIndex( int l_Index, out NormalCarData l_Package, out float l_Time ) {
			if( m_networkUpdateQueue.Count <= l_Index || m_isSaveInProgress ) {
				DebugUtils.LogDebug( "Out of range or save is in progress: GetPackageAtIndex" );

				l_Package = new NormalCarData();
				l_Time = 0.0f;

				return;
			}

			l_Package = m_networkUpdateQueue[l_Index];
			l_Time = m_networkUpdateTimes[l_Index];
		}

		/// <summary>
		/// Advances the clock by truncated milliseconds, so a delta of 0.0166 s adds 16. Reaching
		/// the last package restarts from the first receive time, which makes playback loop.
		/// Indexing CurrentIndex + 1 needs at least two packages.
		/// </summary>
		public void Update( float l_DeltaTime ) {
			if( m_isSaveInProgress ) {
				return;
			}

			m_currentTime += (int)( l_DeltaTime * 1000 );

			if( m_currentListIndex >= ( m_networkUpdateQueue.Count - 1 ) ) {
				m_currentListIndex = 0;
				m_currentTime = m_networkUpdateTimes[0];

				// Each loop discards the points generated on the previous pass, so only one pass
				// is kept.
				if( m_shouldGenerateData ) {
					ClearGeneratedData();
				}
			}

			if( m_currentTime > m_networkUpdateTimes[m_currentListIndex + 1] ) {
				m_currentListIndex++;
			}
		}
	};

	/// <summary>
	/// None publishes raw velocity only. v0 and v1 are two velocity-only extrapolations. v2 and v3
	/// fall to the blending path, which predicts linearly or along a Bezier curve.
	/// </summary>
	public enum Method {
		v0,
		v1,
		v2,
		v3,
		None
	}

	private struct Prediction {
		public Vector3 Position;
		public Quaternion Rotation;
		public Vector3 Velocity;
		public Vector3 AngularVelocity;
	}

	/// <summary>
	/// Needs a package to have arrived, because m_newestPackage is dereferenced directly.
	/// </summary>
	public void SnapCar() {
		rigidbody.MovePosition( m_newestPackage.Position );
		rigidbody.MoveRotation( m_newestPackage.Rotation );
	}
	
	private CarLap m_carLap;
	private CarPhysicsNew m_carPhysics;

	/// <summary>
	/// Assigned through SetCarState. Update writes package flags into it once any package exists,
	/// so it must be set before the first package arrives.
	/// </summary>
	private ICarState m_carState;

	private CarCollisionEngine.ECollisionLayer m_playerCollisionLayer;
	
	private bool m_goingWrongWay = false;
	private bool m_goingTooSlowly = false;

	/// <summary>
	/// Together with the fields below, these tuning values are read only by UpdateTransformDirect;
	/// m_latency divides the package age into its extrapolation amount.
	/// </summary>
	[SerializeField]
	private int m_latency = 200;
	[SerializeField]
	private float m_blendFactor = 0.5f;
	[SerializeField]
	private float m_angularVelocityAmount = 1.0f;
	[SerializeField]
	private float m_velocityAmount = 0.0f;
	[SerializeField]
	private float m_positionSpringForce = 0.0f;
	[SerializeField]
	private float m_rotationSpringForce = 0.0f;

	private bool m_ignoreDataTooOld = false;

	public int ActorNumber {
		get { return m_actorNumber; }
		set { m_actorNumber = value; }
	}

	public bool IgnoreDataTooOld {
		get { return m_ignoreDataTooOld; }
		set { m_ignoreDataTooOld = value; }
	}
	
	public int LastLatency {
		get;
		private set;
	}
	
	[SerializeField]
	private int m_actorNumber;

	/// <summary>
	/// Milliseconds between CurrentTime and the sent timestamp of the newest handled package. For
	/// example, 10 500 minus 10 380 gives 120.
	/// </summary>
	public int LastPacket {
		get {
			return CurrentTime - m_lastUnityTimeUpdateMS;
		}
	}

	public float PacketDropPercentage { get; set; }

	public float EstimateError { get; private set; }
	
	/// <summary>
	/// The replay clock during playback, otherwise the network handler's timestamp. UpdateTransform
	/// measures package age with CurrentPhysicsTime instead.
	/// </summary>
	public int CurrentTime {
		get {
			return m_networkSaveData.IsPlayBackInProgress() ? m_networkSaveData.CurrentTime : GameSession.NetworkHandler.Timestamp;
		}
	}

	public CarCollisionEngine.ECollisionLayer PlayerCollisionLayer {
		get { return m_playerCollisionLayer; }
		set { m_playerCollisionLayer = value; }
	}

	/// <summary>
	/// An externally supplied velocity. Each FixedUpdate integrates it into
	/// AccumulatedPositionOffset, then both values decay.
	/// </summary>
	public Vector3 AccumulatedVelocityHint { get; set; }
	public Vector3 ExtrapolatedVelocity { get; set; }
	private Vector3 AccumulatedPositionOffset { get; set; }

	/// <summary>
	/// Fraction removed per second. With a 0.02 s fixed step, 0.75 removes 1.5 percent per step.
	/// </summary>
	[SerializeField]
	private float m_accumulatedVelocityDecayMultiplier = 0.75f;

	/// <summary>
	/// Source of incoming packages. FixedUpdate skips network handling until both this and
	/// OutgoingState are set, and playback replaces it with m_DebugUpdateQueue.
	/// </summary>
	public Queue<NormalCarData> UpdateQueue { get; set; }

	public MF1ServerOperations.RacerStateUpdateEvent OutgoingState { get; set; }

	private NetworkedCar.Method m_PredictionMethod;

	public NetworkedCar.Method PredictionMethod {
		get { return m_PredictionMethod; }
		set { m_PredictionMethod = value; }
	}

	public int ExtrapolateTime { get; protected set; }
	
	/// <summary>
	/// m_lastPackage and m_newestPackage are the last two packages dequeued.
	/// </summary>
	private NormalCarData m_lastPackage = null;
	private NormalCarData m_newestPackage = null;
	/// <summary>
	/// The three most recent packages with distinct timestamps, newest at index 0; only the
	/// blending path uses them.
	/// </summary>
	private NormalCarData[] m_packages = new NormalCarData[3];
	/// <summary>
	/// Weight of the newest prediction over the one built from the previous package pair; reset on
	/// each new package.
	/// </summary>
	private float m_packageBlend = 0.0f;
	
	private Vector3 m_currentPositionEstimate;

	/// <summary>
	/// Despite the name, this holds the sent network timestamp of the newest package, not a Unity
	/// time.
	/// </summary>
	private int m_lastUnityTimeUpdateMS = 0;

	/// <summary>
	/// Rolling average of the network timestamp minus Unity time in milliseconds, sampled in Awake
	/// and every Update. For example, network 90 000 at Time.time 30 s gives an offset of 60 000,
	/// so a fixedTime of 30.02 maps to 90 020.
	/// </summary>
	private MovingAverage m_physicsOffset = new MovingAverage( 30 );

	private int CurrentPhysicsTime {
		get {
			return m_physicsOffset.Average + (int)( Time.fixedTime * 1000 );
		}
	}

	public void SetCarState( ICarState carState ) {
		m_carState = carState;
	}

	// Used for initial acceleration detection (e.g. formation lap)
	private Vector3 m_initialPosition = Vector3.zero;
	/// <summary>
	/// Becomes true for a remote car once it is more than 1 unit from where it stood when its first
	/// package arrived (squared distance above 1).
	/// </summary>
	private bool m_motionThresholdMet = false;
	private const float c_initialMotionThreshold = 1f;

	private void Awake() {
		m_carLap = GetComponent<CarLap>();
		m_carPhysics = GetComponent<CarPhysicsNew>();
		if( GameSession.IsValid ) {
			m_physicsOffset.Add( GameSession.NetworkHandler.Timestamp - (int)( Time.time * 1000 ) );
		}
	}

	/// <summary>
	/// Captured before UpdateTransform runs, so the frame in which the first package arrives can be
	/// told apart from later frames.
	/// </summary>
	private void FixedUpdate() {
		bool hadPackageLastFrame = m_newestPackage != null;

		if( OutgoingState != null && UpdateQueue != null ) {
			debug_FixedUpdate();

			// The offset is integrated before UpdateTransform, which adds it to the position on
			// the blending path. Decay follows, and OutgoingState is written last so it carries
			// the pose after this step.
			UpdateAccumulatedPositionHint();
			UpdateTransform();

			DecayPositionAndVelocityHints();

			WritePositionInfo();
		}

		// Update drs state.
		if (m_carState != null && !IsGhost) {
			if (m_carPhysics != null) {
				// DRS follows the player's request only while the state reports it as available;
				// otherwise it is forced off.
				if ( m_carState.DRSAvailable == DRSState.Available ) {
					m_carPhysics.UsingDRS = m_carState.DRSInUse;
				} else {
					m_carPhysics.UsingDRS = false;
				}
			}

			if( IsLocal ) {
				bool goingWrongWay = ( m_carState.CarState & CarStateFlags.GoingWrongWay ) != 0;
				if( m_goingWrongWay != goingWrongWay ) {
					m_goingWrongWay = goingWrongWay;
				}

				// The too-slow flag is re-evaluated only when the car is not going the wrong way,
				// so it keeps its last value while driving the wrong way.
				if( goingWrongWay == false ) {
					bool goingTooSlowly = ( m_carState.CarState & CarStateFlags.GoingTooSlowly ) != 0;
					if( m_goingTooSlowly != goingTooSlowly ) {
						m_goingTooSlowly = goingTooSlowly;
					}
				}
			}
		}

		// Tracks first motion only for remote cars.
		if( !IsLocal && !m_motionThresholdMet ) {
			Vector3 position = rigidbody.position;
			if( !hadPackageLastFrame && m_newestPackage != null ) {
				m_initialPosition = position;
			} else if ( hadPackageLastFrame ) {
				m_motionThresholdMet = m_motionThresholdMet || ( position - m_initialPosition ).sqrMagnitude > c_initialMotionThreshold;
			}
		}

		// Runs whether or not OutgoingState is set, so a car with no outgoing state can still
		// replay. When both are set, the block above has already called UpdateTransform this step.
		if( m_networkSaveData.IsPlayBackInProgress() ) {
			debug_FixedUpdate();

			UpdateTransform();
		}
	}

	/// <summary>
	/// For example, a hint of (10, 0, 0) with a 0.02 s step adds 0.2 units to the offset.
	/// </summary>
	private void UpdateAccumulatedPositionHint() {
		AccumulatedPositionOffset += AccumulatedVelocityHint * Time.fixedDeltaTime;
	}

	private void DecayPositionAndVelocityHints() {
		AccumulatedVelocityHint -= m_accumulatedVelocityDecayMultiplier * Time.fixedDeltaTime * AccumulatedVelocityHint;
		AccumulatedPositionOffset -= m_accumulatedVelocityDecayMultiplier * Time.fixedDeltaTime * AccumulatedPositionOffset;

		// Small leftovers snap to zero once the length drops below about 0.707 (squared length
		// 0.5), so the hints do not decay forever.
		if( AccumulatedVelocityHint.sqrMagnitude < 0.5f ) {
			AccumulatedVelocityHint = Vector3.zero;
		}

		if( AccumulatedPositionOffset.sqrMagnitude < 0.5f ) {
			AccumulatedPositionOffset = Vector3.zero;
		}
	}

	/// <summary>
	/// Keeps sampling the clock offset every frame and copies the newest package's state flags into
	/// the car state, which FixedUpdate then reads.
	/// </summary>
	private void Update() {
		if( GameSession.IsValid ) {
			m_physicsOffset.Add( GameSession.NetworkHandler.Timestamp - (int)( Time.time * 1000 ) );
		}

		if( m_newestPackage != null ) {
			m_carState.CarState = (CarStateFlags)m_newestPackage.CarStateFlags;
		}
	}

	private void UpdateTransform() {
		debug_Update();

		// Drains the whole queue, so only the last two packages survive. Intermediate packages are
		// kept only when a save records them with the local time they were dequeued.
		while (UpdateQueue.Count > 0) {
			NormalCarData newestPackage = UpdateQueue.Dequeue();
		
			if( m_networkSaveData.IsSaveInProgress() ) {
				m_networkSaveData.Add( newestPackage, GameSession.NetworkHandler.Timestamp );
			}

			m_lastPackage = m_newestPackage;
			m_newestPackage = newestPackage;
		}
		
		if (m_newestPackage == null) {
			return;
		}
		
		// While the reset flag is set, child particle effects are disabled every step.
		if( ( m_carState.CarState & CarStateFlags.BeingReset ) != 0 ) {
			ParticleEffects particleEffects = GetComponentInChildren<ParticleEffects>();
			if( particleEffects ) {
				particleEffects.Disable();
			}
		}

		m_lastUnityTimeUpdateMS = m_newestPackage.Timestamp;
		// Age of the newest package on the physics-aligned clock. For example, a physics time of
		// 90 020 and a timestamp of 89 900 give 120 ms.
		int extrapolateTime = (m_networkSaveData.IsPlayBackInProgress() ? m_networkSaveData.CurrentTime : CurrentPhysicsTime) - m_newestPackage.Timestamp;

		ExtrapolateTime = extrapolateTime;

		switch( PredictionMethod ) {
		case NetworkedCar.Method.None:
			UpdateTransformWithRawData();
			break;
		case NetworkedCar.Method.v0:
			UpdateTransformVelocityOnly( extrapolateTime );
			break;
		case NetworkedCar.Method.v1:
			UpdateTransformVelocityOnly2( extrapolateTime );
			break;
		default:
			UpdateTransformBlending( extrapolateTime );
			break;
		}
	}

	/// <summary>
	/// Leaves the rigidbody to the physics engine and only publishes the package velocity.
	/// </summary>
	public void UpdateTransformWithRawData() {
		if (m_newestPackage == null) {
			return;
		}

		ExtrapolatedVelocity = m_newestPackage.Velocity;
	}

	/// <summary>
	/// Projects position by velocity times age and rotates about the angular-velocity axis by its
	/// magnitude in degrees. For example, 1 rad/s for 0.12 s gives about 6.9 degrees. Within 33
	/// units the body moves a third of the way each step; farther away it snaps.
	/// </summary>
	private void UpdateTransformVelocityOnly( int extrapolateTime ) {
		if( m_lastPackage == null || m_newestPackage == null ) {
			return;
		}
		float extrapolateTimeF = extrapolateTime / 1000f;

		Vector3 newPos = m_newestPackage.Position + ( m_newestPackage.Velocity * extrapolateTimeF );
		float angle = extrapolateTimeF * m_newestPackage.AngularVelocity.magnitude * Mathf.Rad2Deg;
		Quaternion newRot = m_newestPackage.Rotation * Quaternion.AngleAxis( angle, m_newestPackage.AngularVelocity );

		if( Vector3.Distance( rigidbody.position, newPos ) < 33f ) {

			rigidbody.position = MathUtils.Lerp( rigidbody.position, newPos, 0.33f );
			rigidbody.rotation = Quaternion.Slerp( rigidbody.rotation, newRot, 0.33f );
		} else {
			rigidbody.position = newPos;
			rigidbody.rotation = newRot;
		}

		ExtrapolatedVelocity = m_newestPackage.Velocity;
	}

	private void UpdateTransformVelocityOnly2( int extrapolateTime ) {
		if( m_lastPackage == null || m_newestPackage == null ) {
			return;
		}
		float extrapolateTimeF = extrapolateTime / 1000f;

		Vector3 newPos = m_newestPackage.Position + ( m_newestPackage.Velocity * extrapolateTimeF );
		// Unlike v0, the angular velocity times age is applied as Euler angles. The two methods
		// only agree when a single axis is spinning.
		Vector3 angleAccum = m_newestPackage.AngularVelocity * extrapolateTimeF * Mathf.Rad2Deg;
		Quaternion anglesQuat = Quaternion.identity;
		anglesQuat.eulerAngles = angleAccum;
		Quaternion newRot = m_newestPackage.Rotation * anglesQuat;

		if( Vector3.Distance( rigidbody.position, newPos ) < 33f ) {

			rigidbody.position = MathUtils.Lerp( rigidbody.position, newPos, 0.33f );
			rigidbody.rotation = Quaternion.Slerp( rigidbody.rotation, newRot, 0.33f );
		} else {
			rigidbody.position = newPos;
			rigidbody.rotation = newRot;
		}

		ExtrapolatedVelocity = m_newestPackage.Velocity;
	}


	/// <summary>
	/// Gives up beyond 10 s of age. The amount compares the package age with m_latency; for
	/// example, 100 ms against 200 gives 0.5, which scales the turn between the last two velocity
	/// headings.
	/// </summary>
	private void UpdateTransformDirect( int extrapolateTime ) {
		if (m_lastPackage != null && m_newestPackage != null) {
			if (extrapolateTime > 10000) {
				DebugUtils.LogWarn( "Extrapolate time is too big. Bailing out!" );

				return;
			}
			
			float secs = extrapolateTime / 1000f;
			float amount = (float)extrapolateTime / (float)m_latency;

			float yawDiff = Mathf.Atan2( m_newestPackage.Velocity.z, m_newestPackage.Velocity.x ) -
							Mathf.Atan2( m_lastPackage.Velocity.z, m_lastPackage.Velocity.x );

			// Wraps the heading change into the range -PI to PI so a small turn across the atan2
			// seam is not read as nearly a full circle.
			if (yawDiff > Mathf.PI) {
				yawDiff -= Mathf.PI * 2f;
			} else if (yawDiff < -Mathf.PI) {
				yawDiff += Mathf.PI * 2f;
			}

			yawDiff *= amount;

			Vector3 extrapolateVelocity = MathUtils.Lerp( m_lastPackage.Velocity, m_newestPackage.Velocity, 1 + amount );
			Vector3 extrapolateAngularVelocity = MathUtils.Lerp( m_lastPackage.AngularVelocity, m_newestPackage.AngularVelocity, 1 + amount );

			float angle = secs * m_newestPackage.AngularVelocity.magnitude * Mathf.Rad2Deg;
			Quaternion amountRot = Quaternion.AngleAxis( angle, m_newestPackage.AngularVelocity );
			
			Vector3 newExtrapolateVelocity = Quaternion.Euler( 0.0f, -yawDiff * Mathf.Rad2Deg, 0.0f ) * extrapolateVelocity;

			Vector3 newPos = m_newestPackage.Position;
			newPos += MathUtils.Lerp( extrapolateVelocity, newExtrapolateVelocity, m_blendFactor ) * secs * m_velocityAmount;
			newPos += ( Quaternion.Euler( extrapolateAngularVelocity * secs ) * extrapolateVelocity ) * m_angularVelocityAmount;

			Vector3 movementDiff = newPos - transform.position;
			Vector3 moveBy = movementDiff * m_positionSpringForce * Time.deltaTime;

			if (moveBy.sqrMagnitude > movementDiff.sqrMagnitude) {
				moveBy = moveBy.normalized * movementDiff.sqrMagnitude;
			}

			// An error over 15 units snaps to the predicted position; otherwise the spring-scaled
			// step is used.
			Vector3 lerpedPos = movementDiff.magnitude > 15f ? newPos : transform.position + moveBy;

			EstimateError = movementDiff.magnitude;

			Quaternion lerpedRotation = Quaternion.Slerp( rigidbody.rotation, m_newestPackage.Rotation * amountRot, Mathf.Clamp01( m_rotationSpringForce * Time.deltaTime ) );

			rigidbody.MovePosition( lerpedPos );
			rigidbody.MoveRotation( lerpedRotation );

			rigidbody.angularVelocity = extrapolateAngularVelocity;
			rigidbody.velocity = extrapolateVelocity;

			ExtrapolatedVelocity = extrapolateVelocity;

			transform.position = lerpedPos;
			
			transform.rotation = lerpedRotation;

			m_currentPositionEstimate = newPos;

			debug_RecordStep( newPos, amountRot, extrapolateVelocity, amount, m_newestPackage );
		} else if (m_newestPackage != null) {

			rigidbody.velocity = m_newestPackage.Velocity;
			rigidbody.angularVelocity = m_newestPackage.AngularVelocity;

			rigidbody.MovePosition( m_newestPackage.Position );
			rigidbody.MoveRotation( m_newestPackage.Rotation );

			ExtrapolatedVelocity = m_newestPackage.Velocity;
		}            
	}

	/// <summary>
	/// The history shifts only when the newest timestamp differs from index 0, so the same package
	/// seen across several steps enters only once and restarts the blend.
	/// </summary>
	private void UpdateTransformBlending( int extrapolateTime ) {
		if( m_packages[0] == null || m_newestPackage.Timestamp != m_packages[0].Timestamp ) {
			m_packages[2] = m_packages[1];
			m_packages[1] = m_packages[0];

			m_packages[0] = m_newestPackage;

			m_packageBlend = m_packageBlendRate;
		}

		if( m_packages[0] != null && m_packages[1] != null ) {
			// Ages over 10 s or below zero skip the step and leave the body where physics put it.
			if( extrapolateTime > 10000 ) {
				DebugUtils.LogWarn( "Extrapolate time (" + extrapolateTime.ToString() + ") is too big. Bailing out!" );
				return;
			} else if( extrapolateTime < 0 ) {
				DebugUtils.LogWarn( "Extrapolate time negative!" );
				return;
			}

			NetworkedCar.Prediction newestPrediction = Predict( m_packages[ 1 ], m_packages[ 0 ], extrapolateTime );

			if( m_packages[ 2 ] != null && m_packageBlend < 1f ) {
				// The older prediction is aged against the network time rather than the physics
				// clock used for extrapolateTime, measured from the middle package's timestamp.
				int testedTime = ( m_networkSaveData.IsPlayBackInProgress() ? m_networkSaveData.CurrentTime : GameSession.NetworkHandler.Timestamp ) - m_packages[ 1 ].Timestamp;
				NetworkedCar.Prediction previousPrediction = Predict( m_packages[ 2 ], m_packages[ 1 ], testedTime );

				newestPrediction.Position = MathUtils.Lerp( previousPrediction.Position, newestPrediction.Position, m_packageBlend );
				newestPrediction.Velocity = MathUtils.Lerp( previousPrediction.Velocity, newestPrediction.Velocity, m_packageBlend );
				newestPrediction.AngularVelocity = MathUtils.Lerp( previousPrediction.AngularVelocity, newestPrediction.AngularVelocity, m_packageBlend );

				m_packageBlend += m_packageBlendRate;
			}

			ExtrapolatedVelocity = newestPrediction.Velocity;

			// Moves a third of the way toward the prediction. The accumulated offset is added
			// after the lerp, and the gizmo estimate excludes it.
			Vector3 newPos = MathUtils.Lerp( rigidbody.position, newestPrediction.Position, 0.33f );

			rigidbody.position = newPos + AccumulatedPositionOffset;
			rigidbody.rotation = Quaternion.Slerp( rigidbody.rotation, newestPrediction.Rotation, 0.33f );

			m_currentPositionEstimate = newPos;

			debug_RecordStep( newestPrediction.Position, newestPrediction.Rotation, newestPrediction.Velocity, extrapolateTime, m_packages[ 0 ] );
		} else if (m_packages[0] != null) {

			rigidbody.position = m_packages[0].Position;
			rigidbody.rotation = m_packages[0].Rotation;
		}
	}

	/// <summary>
	/// Only v2 and v3 are supported; any other value reaching this method throws ArgumentException.
	/// </summary>
	private NetworkedCar.Prediction Predict(
		NormalCarData previous,
		NormalCarData current,
		int extrapolateTime
		) {
		switch( PredictionMethod ) {
		case NetworkedCar.Method.v2:
			return PredictLinear( previous, current, extrapolateTime );
		case NetworkedCar.Method.v3:
			return PredictBezier( previous, current, extrapolateTime );
		default:
			throw new System.ArgumentException( "Unsupported prediction method!" );
		}
	}

	private NetworkedCar.Prediction PredictLinear(
		NormalCarData previous,
		NormalCarData current,
		int extrapolateTime
		) {
		NetworkedCar.Prediction prediction = new NetworkedCar.Prediction();

		float extrapolateTimeSeconds = (float)extrapolateTime / 1000;
		// Package age as a fraction of the interval between the two packages. For example, 50 ms
		// over a 100 ms interval gives 0.5. The two timestamps must differ.
		float extrapolateAmount = (float)extrapolateTime / (float)( current.Timestamp - previous.Timestamp );

		float yawDiff = Mathf.Atan2( current.Velocity.z, current.Velocity.x ) -
			Mathf.Atan2( previous.Velocity.z, previous.Velocity.x );

		// Wrap angles to -PI to PI
		if( yawDiff > Mathf.PI ) {
			yawDiff -= Mathf.PI * 2f;
		} else if( yawDiff < -Mathf.PI ) {
			yawDiff += Mathf.PI * 2f;
		}

		if( Mathf.Abs( yawDiff ) > Mathf.Deg2Rad * 90f ) {
			// If the turnaround is greater than 90 degrees, that might mean we've lost connection and are now
			// flipping around. Let's ignore anything greater than 90 degrees then...
			yawDiff = 0f;
		}

		// A 10 degree heading change with an amount of 0.5 becomes 2.5 degrees after the final
		// halving.
		yawDiff *= Mathf.Rad2Deg;
		yawDiff *= extrapolateAmount;
		yawDiff *= 0.5f;
		
		// Compares squared speeds. Slowing from 10 to 9.4 drops 11.6 and keeps the current
		// velocity. Slowing from 20 to 19.8 drops only 7.96 and is still extrapolated.
		bool extrapolateAgainstZero = current.Velocity.sqrMagnitude - previous.Velocity.sqrMagnitude < -9f; // 3^2

		Vector3 extrapolateVelocity = extrapolateAgainstZero ? current.Velocity : MathUtils.Lerp( previous.Velocity, current.Velocity, 1 + extrapolateAmount );
		Vector3 newExtrapolateVelocity = Quaternion.Euler( 0.0f, yawDiff, 0.0f ) * extrapolateVelocity;
		prediction.Velocity = newExtrapolateVelocity;

		float angle = extrapolateTimeSeconds * current.AngularVelocity.magnitude * Mathf.Rad2Deg;
		prediction.Rotation = current.Rotation * Quaternion.AngleAxis( angle, current.AngularVelocity );

		prediction.AngularVelocity = MathUtils.Lerp( previous.AngularVelocity, current.AngularVelocity, 1 + extrapolateAmount );

		prediction.Position = current.Position;
		prediction.Position += newExtrapolateVelocity * extrapolateTimeSeconds;

		return prediction;
	}

	/// <summary>
	/// Builds control points by mirroring across the current position and moves along them by speed
	/// times age. For example, in one dimension with the previous package at 0, the current at 10,
	/// speed 100 and an interval of 0.1 s: p1 is 5, p2 is 15, previousP1 is 10 and previousP2 is
	/// 20. A 0.05 s age then travels 5 of the 10 units and lands at 15.
	/// </summary>
	private NetworkedCar.Prediction PredictBezier(
		NormalCarData previous,
		NormalCarData current,
		int extrapolateTime ) {
		NetworkedCar.Prediction prediction = new NetworkedCar.Prediction();

		float extrapolateTimeSeconds = (float)extrapolateTime / 1000f;

		float timeDiff = ( current.Timestamp - previous.Timestamp ) / 1000f;
		// The velocity change is doubled rather than divided by the interval, and the result is
		// added again as a t²/2 term after placement.
		Vector3 accel = ( current.Velocity - previous.Velocity ) * 2f;
		Vector3 p1 = current.Position + ( -0.5f * ( ( current.Velocity * timeDiff ) + ( accel * ( ( timeDiff * timeDiff ) / 2f ) ) ) );

		Vector3 p2 = current.Position + ( current.Position - p1 );

		Vector3 previousP1 = p1 + ( p1 - previous.Position );
		Vector3 previousP2 = p2 + ( p2 - previousP1 );

		float magnitude = extrapolateTimeSeconds * current.Velocity.magnitude;
		float distance = ( previousP2 - current.Position ).magnitude;

		float percentage = magnitude / distance;

		Vector3 direction = ( previousP2 - p2 ).normalized;

		// Below 1, the prediction interpolates toward previousP2; otherwise it continues past
		// previousP2 along the direction from p2 by the remaining distance.
		prediction.Position = percentage < 1 ? MathUtils.Lerp( current.Position, previousP2, percentage ) : previousP2 + ( direction * ( magnitude - distance ) );
		prediction.Position += accel * ( ( extrapolateTimeSeconds * extrapolateTimeSeconds ) / 2f );

		float angle = extrapolateTimeSeconds * current.AngularVelocity.magnitude * Mathf.Rad2Deg;
		prediction.Rotation = current.Rotation * Quaternion.AngleAxis( angle, current.AngularVelocity );

		float blendTime = (float)extrapolateTime / (float)( current.Timestamp - previous.Timestamp );
		prediction.Velocity = MathUtils.Lerp( previous.Velocity, current.Velocity, 1 + blendTime );
		prediction.AngularVelocity = MathUtils.Lerp( previous.AngularVelocity, current.AngularVelocity, 1 + blendTime );

		return prediction;
	}

	/// <summary>
	/// Requires ActorNumber above 0. Gear and RPM are written only when CarPhysicsNew exists, and
	/// KERS and DRS only when a car state is set.
	/// </summary>
	public void WritePositionInfo() {
		DebugUtils.Assert( ActorNumber > 0, "ActorNumber must be greater than 0!" );

		OutgoingState.ActorNr = ActorNumber;

		OutgoingState.PosX = rigidbody.position.x;
		OutgoingState.PosY = rigidbody.position.y;
		OutgoingState.PosZ = rigidbody.position.z;

		OutgoingState.RotX = rigidbody.rotation.x;
		OutgoingState.RotY = rigidbody.rotation.y;
		OutgoingState.RotZ = rigidbody.rotation.z;
		OutgoingState.RotW = rigidbody.rotation.w;

		OutgoingState.VelX = rigidbody.velocity.x;
		OutgoingState.VelY = rigidbody.velocity.y;
		OutgoingState.VelZ = rigidbody.velocity.z;

		OutgoingState.NormalisedTrackPosition = m_carLap.NormalizedDistanceProgress;

		OutgoingState.AngularVelX = rigidbody.angularVelocity.x;
		OutgoingState.AngularVelY = rigidbody.angularVelocity.y;
		OutgoingState.AngularVelZ = rigidbody.angularVelocity.z;
		
		if (m_carPhysics != null) {
			OutgoingState.CurrentGear = m_carPhysics.Gear;

			OutgoingState.SmoothedRPM = m_carPhysics.RPM;
		}

		if (m_carState != null) {
			OutgoingState.KERSInUse = m_carState.KERSInUse;
			OutgoingState.DRSInUse = m_carState.DRSInUse;
		}

		// Stamped with the same physics-aligned clock that UpdateTransform uses to measure package
		// age.
		OutgoingState.Time = CurrentPhysicsTime;
	}

	NetworkSaveData m_networkSaveData = new NetworkSaveData();

	private bool m_saveInProgress;
	private bool m_playBackInProgress;

	private void debug_FixedUpdate() {
		m_numFixedUpdates++;
	}

	/// <summary>
	/// Advances the replay clock scaled by m_playbackTimeScale. A package is enqueued only when the
	/// index changes, before UpdateTransform drains the queue, so it is consumed in the same call.
	/// </summary>
	private void debug_Update() {
		m_numUpdates++;

		if( m_networkSaveData.IsPlayBackInProgress() ) {

			m_networkSaveData.Update( Time.deltaTime * m_playbackTimeScale );

			if( m_networkSaveData.CurrentIndex != m_lastIndex ) {
				NormalCarData nextPackage;
				float time;

				m_networkSaveData.GetPackageAtIndex( m_networkSaveData.CurrentIndex, out nextPackage, out time );

				if( OnUpdateReceived != null ) {
					OnUpdateReceived.Invoke( nextPackage.Position, nextPackage.Rotation, nextPackage.Timestamp );
				}

				m_DebugUpdateQueue.Enqueue( nextPackage );
			}

			m_lastIndex = m_networkSaveData.CurrentIndex;
		}
	}

	/// <summary>
	/// Records both the prediction and the resulting rigidbody pose, but only while
	/// ShouldStoreGeneratedData allows it.
	/// </summary>
	private void debug_RecordStep( Vector3 position, Quaternion rotation, Vector3 velocity, float extrapolateAmount, NormalCarData newestPackage ) {
		if( m_networkSaveData.ShouldStoreGeneratedData() ) {
			PredictedTrackPoint point = new PredictedTrackPoint();

			point.extrapolateTime = extrapolateAmount;

			point.position = position;
			point.rotation = rotation;
			point.velocity = velocity;

			m_networkSaveData.Add( point );

			GeneratedTrackPoint generatedTrackPoint = new GeneratedTrackPoint();

			generatedTrackPoint.diffFromPackagePosToPoint = position - newestPackage.Position;
			generatedTrackPoint.point = rigidbody.position;
			generatedTrackPoint.packagePoint = m_newestPackage.Position;
			generatedTrackPoint.time = newestPackage.Timestamp;
			generatedTrackPoint.rotation = rigidbody.rotation;
			generatedTrackPoint.frameNumber = m_numUpdates;
			generatedTrackPoint.fixedFrameNumber = m_numFixedUpdates;

			m_networkSaveData.Add( generatedTrackPoint );
		}
	}

	/// <summary>
	/// Draws only for remote cars. The white cube marks the last position estimate from the
	/// prediction paths.
	/// </summary>
	private void OnDrawGizmos() {
		if( !IsLocal ) {
			if( m_drawSaveGizmos ) {
				DrawSaveGizmos();
			}

			Gizmos.color = Color.white;
			Gizmos.DrawCube( m_currentPositionEstimate, Vector3.one * 0.5f );
		}
	}

	/// <summary>
	/// Packages are drawn as small cubes cycling through red, green and blue, joined by cyan lines.
	/// Interior packages also get a forward ray of speed times (receive time minus sent time) in
	/// milliseconds; for example, a speed of 50 over 100 ms gives 5 units.
	/// </summary>
	private void DrawSaveGizmos() {
		orderCount = 0;

		Vector3 size = Vector3.one * 0.1f;

		int maxCount = m_networkSaveData.NetworkUpdateQueue.Count;

		Gizmos.color = Color.green;

		int index;

		float maxMagnitude = 0f;

		for( index = 1 ; index < maxCount ; index++ ) {
			maxMagnitude += ( m_networkSaveData.NetworkUpdateQueue[ index ].Position - m_networkSaveData.NetworkUpdateQueue[ index - 1 ].Position ).magnitude;
		}

		for( index = 0 ; index < maxCount ; index++ ) {
			NormalCarData nextPackage = m_networkSaveData.NetworkUpdateQueue[ index ];

			Gizmos.color = orderColors[ orderCount ];

			Gizmos.DrawCube( nextPackage.Position, size );
				
			if( index != 0 ) {
				NormalCarData currentPackage = m_networkSaveData.NetworkUpdateQueue[ index - 1 ];

				Gizmos.color = Color.cyan;

				Gizmos.DrawLine( currentPackage.Position, nextPackage.Position );

				if( index < ( maxCount - 1 ) ) {
					float time = m_networkSaveData.NetworkUpdateTimes[index];
					float timeDiff = time - nextPackage.Timestamp;
					float magnitude = nextPackage.Velocity.magnitude * 0.001f;
					Vector3 extrapolatePos = nextPackage.Rotation * Vector3.forward * ( magnitude * timeDiff );

					Gizmos.color = orderColors[ orderCount ];
					Gizmos.DrawLine( nextPackage.Position, nextPackage.Position + extrapolatePos );

					Gizmos.color = orderColors[ orderCount ];
					Gizmos.DrawSphere( nextPackage.Position + extrapolatePos, 0.05f );
				}
			}

			orderCount++;
			orderCount = orderCount % 3;
		}
		
		// Generated points are joined with magenta lines and predictions with yellow lines. Each
		// first cube keeps whichever color was last set.
		maxCount = m_networkSaveData.GeneratedTrackPoint.Count;

		for( index = 0 ; index < maxCount ; index++ ) {
			GeneratedTrackPoint pointB = m_networkSaveData.GeneratedTrackPoint[index];

			Gizmos.DrawWireCube( pointB.point, size );

			if( index != 0 ) {
				GeneratedTrackPoint pointA = m_networkSaveData.GeneratedTrackPoint[index - 1];

				Gizmos.color = Color.magenta;
				Gizmos.DrawLine( pointA.point, pointB.point );
			}
		}

		maxCount = m_networkSaveData.PredictedTrackPoints.Count;

		// Output predictions
		for( index = 0 ; index < maxCount ; index++ ) {
			PredictedTrackPoint pointB = m_networkSaveData.PredictedTrackPoints[index];

			Gizmos.DrawWireCube( pointB.position, size );

			if( index != 0 ) {
				PredictedTrackPoint pointA = m_networkSaveData.PredictedTrackPoints[index - 1];

				Gizmos.color = Color.yellow;
				Gizmos.DrawLine( pointA.position, pointB.position );
			}
		}
	}

	public bool StartSave() {
		m_networkSaveData.StartSave();

		return true;
	}

	public bool EndSave() {
		m_networkSaveData.EndSave();

		return true;
	}

	/// <summary>
	/// Closes any running save first. It returns false when EndTime is 0, then places the car on
	/// the current index package and swaps in the debug queue before the replay clock starts.
	/// </summary>
	public bool StartPlayBack() {
		if( m_networkSaveData.IsSaveInProgress() ) {
			m_networkSaveData.EndSave();
		}

		if( m_networkSaveData.EndTime == 0.0f ) {
			return false;
		}

		NormalCarData dataPacket = null;
		float time = 0.0f;

		m_networkSaveData.GetPackageAtIndex( m_networkSaveData.CurrentIndex, out dataPacket, out time );

		rigidbody.MovePosition( dataPacket.Position );
		rigidbody.MoveRotation( dataPacket.Rotation );

		m_DebugUpdateQueue.Clear();

		UpdateQueue = m_DebugUpdateQueue;

		m_networkSaveData.StartPlayBack();
		
		return true;
	}

	/// <summary>
	/// Clearing UpdateQueue halts FixedUpdate's network block until a live queue is assigned again.
	/// </summary>
	public bool EndPlayBack() {
		if( m_networkSaveData.IsPlayBackInProgress() ) {
			m_networkSaveData.EndPlayBack();

			UpdateQueue = null;

			return true;
		}

		return false;
	}

	public void ClearGeneratedData() {
		m_networkSaveData.ClearGeneratedData();
	}

	public string SerialiseToString() {
		return m_networkSaveData.SerialiseToString();
	}

	public void DeserialiseFromString( XmlNode l_Root ) {
		m_networkSaveData.DeserialiseFromString( l_Root );
	}

	private int m_numUpdates = 0;
	private int m_numFixedUpdates = 0;
	private int m_lastIndex = 0;

	/// <summary>
	/// A value of 2 replays the recording twice as fast.
	/// </summary>
	[SerializeField]
	private float m_playbackTimeScale = 1.0f;

	[SerializeField]
	private bool m_drawSaveGizmos = false;

	Queue<NormalCarData> m_DebugUpdateQueue = new Queue<NormalCarData>();

	/// <summary>
	/// orderCount walks these three colors modulo 3 while the package gizmos are drawn.
	/// </summary>
	Color[] orderColors = { Color.red, Color.green, Color.blue };
	int orderCount = 0;
}
