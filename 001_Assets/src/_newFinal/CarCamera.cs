/*
 * Computes a follow-camera frame from a car's progress along a track polyline. A provider supplies
 * the line, the distance travelled along it, a speed ratio and the car's world position. Each
 * LateUpdate, SetCamera has TabletCameraHandler derive a look-at point and a camera position. It
 * then moves the transform there just long enough to capture a CameraFrame and restores it, so
 * callers get the result from GetFrame rather than from the transform. Assigning DataProvider
 * tells the old and new providers about the change and enables the component only while a provider
 * is set. Inspector curves and debug inputs tune look-ahead, attraction and height.
 */
using UnityEngine;

public class CarCamera : CameraFrameProvider
{
    /// <summary>
    /// The data the camera reads each frame. DistanceProgress is a distance along CameraLine and is
    /// passed straight to its GetPoint and GetForward.
    /// </summary>
    public interface ITrackProgressProvider
    {
        PolyLine CameraLine
        {
            get;
        }

        float DistanceProgress
        {
            get;
        }

        float SpeedRatio
        {
            get;
        }

        Vector3 WorldPosition
        {
            get;
        }

        void SetAttachedToCamera(bool isAttached);
    }

    public class DefaultDataProvider : ITrackProgressProvider
    {
        /// <summary>
        /// Sent with SendMessage using DontRequireReceiver, so a car with no handler for it raises
        /// no error.
        /// </summary>
        public const string c_setFollowedByCameraMessage = "SetAttachedToCameraMessage";

        /// <summary>
        /// Computed once in the constructor and left at zero when the car has no CarPhysicsNew.
        /// </summary>
        private float               m_teoreticalMaxSpeed;
        private CarPhysicsNew       m_carPhysics;
        protected CarLap            m_carLap;
        private Transform           m_transform;
        
        public DefaultDataProvider(CarLap carLap)
        {   
            m_carLap                = carLap;
            DebugUtils              .Assert(m_carLap != null, "Cant create default provider without car lap!");
            // The physics component is optional. Without it, SpeedRatio reports a fixed 0.5.
            m_carPhysics            = m_carLap.gameObject.GetComponent<CarPhysicsNew>();            
            m_transform             = m_carLap.transform;
                

            m_teoreticalMaxSpeed    = m_carPhysics != null
                                    ? m_carPhysics.GetTheoreticalTopSpeed(m_carPhysics.PhysicsData)
                                    : 0;
        }

        public PolyLine CameraLine
        {
            get
            {
                return m_carLap.CenterLine;
            }
        }

        public float DistanceProgress
        {
            get
            {
                return m_carLap.DistanceProgress;
            }
        }

        /// <summary>
        /// Current speed over the theoretical top speed, for example 40 against 80 gives 0.5.
        /// CalculateSpeedFactor eases this value into the camera's speed factor.
        /// </summary>
        public float SpeedRatio
        {
            get
            {
                return m_carPhysics != null
                     ? m_carPhysics.Speed / m_teoreticalMaxSpeed
                     : 0.5f;
            }
        }

        public Vector3 WorldPosition
        {
            get
            {
                return m_transform.position;
            }
        }

        /// <summary>
        /// Forwards the flag to the car's GameObject as a message, so any component on it can react
        /// to gaining or losing the camera.
        /// </summary>
        public void SetAttachedToCamera(bool isFollowing)
        {
            m_carLap.gameObject.SendMessage(c_setFollowedByCameraMessage, isFollowing, SendMessageOptions.DontRequireReceiver);
        }
    }

    private const string        c_UIModuleName      = "CameraUI";

    /// <summary>
    /// Maps the car's normalised distance from its line point to a blend weight that pulls the
    /// look-at point toward the car.
    /// </summary>
    [SerializeField]
    private AnimationCurve      m_carAttraction      = new AnimationCurve();
    /// <summary>
    /// Maps the gap between the current and target yaw, divided by 180, to the slerp rate per
    /// second.
    /// </summary>
    [SerializeField]
    private AnimationCurve      m_angleAdjust        = new AnimationCurve();
    /// <summary>
    /// Maps the eased speed factor to a position between the min and max look-ahead distances.
    /// </summary>
    [SerializeField]
    private AnimationCurve      m_forwardOffsetAdjust = new AnimationCurve();
    /// <summary>
    /// At 0 the camera uses the far values (Height, Distance, m_forwardMin/Max). Toward 1 it moves
    /// to the close tablet and "MinMin/MaxMin" values. The debug slider caps it at 0.9.
    /// </summary>
    [SerializeField]
    private float               m_heightLerpProportion;


    private ITrackProgressProvider      m_dataProvider;

    private CameraFrame         m_frame;
    /// <summary>
    /// Smoothed yaw carried between frames. It is slerped toward the track direction rather than
    /// set directly.
    /// </summary>
    private Quaternion          m_currentAngle;
    /// <summary>
    /// Last seen handedness. A change makes the next TabletCameraHandler snap the yaw instead of
    /// easing it.
    /// </summary>
    private bool                m_oldLeftHanded;
    
    /// <summary>
    /// Together with m_carAttractionStart, this sets the ramp over which the car pulls the look-at
    /// point: 15 units or less gives input 0, and 60 or more gives 1.
    /// </summary>
    [SerializeField]
    private float               m_carMaxDistanceTreshold    = 60;
    [SerializeField]
    private float               m_carAttractionStart        = 15.0f;
    
    [SerializeField]
    private float               m_tabletHeightMin           = 12;
    [SerializeField]
    private float               m_tabletDistanceMin         = 10;

    /// <summary>
    /// Look-ahead bounds at full closeness. m_forwardMin and m_forwardMax are the bounds at zero
    /// closeness.
    /// </summary>
    [SerializeField]
    private float               m_forwardMinMin         = 10;
    [SerializeField]
    private float               m_forwardMaxMin         = 14;
    [SerializeField]
    private float               m_forwardMin            = 15;
    [SerializeField]
    private float               m_forwardMax            = 25;

    /// <summary>
    /// How far ahead of the car the line's direction is sampled to orient the camera.
    /// </summary>
    [SerializeField]
    private float               m_rotationDistance      = 20;

    [SerializeField]
    private float               m_speedFactorMod        = 1.2f;

    /// <summary>
    /// Output of the latest TabletCameraHandler call, read by SetCamera.
    /// </summary>
    private Vector3             m_camLookAt             = Vector3.zero;
    private Vector3             m_camPosition           = Vector3.zero;

    /// <summary>
    /// Previous frame's look-at and position, copied in SetCamera before the new values are
    /// computed.
    /// </summary>
    public Vector3              m_oldLookAt             = Vector3.zero;
    public Vector3              m_oldPosition           = Vector3.zero;
    //-----------------------------------------------------------------------------------
    public ITrackProgressProvider DataProvider
    {
        get
        {
            return m_dataProvider;
        }

        // Reassigning the same instance does nothing. Otherwise the old provider is detached
        // before the new one is attached, and the component runs only while a provider exists.
        set
        {
            if (m_dataProvider != value)
            {
                if (m_dataProvider != null)
                {
                    m_dataProvider.SetAttachedToCamera(false);
                }

                m_dataProvider = value;

                if (m_dataProvider != null)
                {
                    m_dataProvider.SetAttachedToCamera(true);
                }

                enabled = m_dataProvider != null;
            }
        }
    }

    public float HeightLerpProportion
    {
        set
        {
            m_heightLerpProportion = value;
        }
    }

    //-----------------------------------------------------------------------------------
    private float Height
    {
        get
        {
            return 30;
        }
    }

    private float Distance
    {
        get
        {
            return 12;
        }
    }

    //-----------------------------------------------------------------------------------
    private void Start()
    {
        m_frame                             = new CameraFrame();
        m_currentAngle = transform.rotation;
        m_oldLeftHanded = UserProfile.IsLeftHanded;
    }
    /// <summary>
    /// Runs after the frame's Update calls, so the car has already moved when the camera samples
    /// its position.
    /// </summary>
    private void LateUpdate()
    {
        if (DataProvider == null)
        {
            enabled = false;
            return;
        }

        SetCamera();
    }
    /// <summary>
    /// Eases the speed ratio with a half cosine: 0 gives 0, 0.25 gives about 0.146, 0.5 gives 0.5
    /// and 1 gives 1. A missing provider is treated as 0.5.
    /// </summary>
    private float CalculateSpeedFactor()
    {            
        float speed;

        if (DataProvider != null)
        {
            speed = DataProvider.SpeedRatio;
        }
        else
        {
            speed = 0.5f;
        }

        return 1.0f - (Mathf.Cos(Mathf.PI * speed) + 1.0f)*0.5f;
    }

    private void SetCamera()
    {         
        // The transform is saved because it is moved below only so LookAt can build the rotation
        // for the frame.
        Vector3 oldPosition = transform.position;
        Quaternion oldRot = transform.rotation;

        Vector3 o = m_oldPosition;
        Vector3 t = m_oldLookAt;

        // Shift the current values into the "old" slots before TabletCameraHandler overwrites
        // them.
        m_oldLookAt = m_camLookAt;
        m_oldPosition = m_camPosition;       

        TabletCameraHandler();
        
        t = m_camLookAt;
        o = m_camPosition;

        // Place the transform at the computed pose so the captured frame carries both position and
        // look-at rotation.
        transform.position = o;
        transform.LookAt(t);

        if (m_frame != null)
        {
            m_frame.FromCamera(camera);
        }

        // Put the transform back, so the camera object itself is not moved by this component.
        transform.position = oldPosition;
        transform.rotation = oldRot;
    }

    public override CameraFrame GetFrame()
    {
        return m_frame;
    }

    /// <summary>
    /// Both accessors return the same frame object, refreshed in place each LateUpdate.
    /// </summary>
    public override CameraFrame GetLastCalculatedFrame()
    {
        return m_frame;
    }
    //=================================
    // Unified Tablet Camera
    private void TabletCameraHandler()
    {
        // Worked example at closeness 0.5: min = lerp(15,10) = 12.5, max = lerp(25,14) = 19.5,
        // height = lerp(30,12) = 21 and distance = lerp(12,10) = 11.
        float speedFactor           = CalculateSpeedFactor();
        float min                   = Mathf.Lerp(m_forwardMin, m_forwardMinMin, m_heightLerpProportion);
        float max                   = Mathf.Lerp(m_forwardMax, m_forwardMaxMin, m_heightLerpProportion);
        float height                = Mathf.Lerp(Height, m_tabletHeightMin, m_heightLerpProportion);
        float distance              = Mathf.Lerp(Distance, m_tabletDistanceMin, m_heightLerpProportion);

        Vector3    pos    = Vector3.zero;
        Vector3    pos2   = Vector3.zero;
        Vector3    forwd  = Vector3.zero;
        // Without a line, every sampled point and the forward direction stay at zero.
        if (DataProvider.CameraLine != null)
        {   
            pos         = DataProvider.CameraLine.GetPoint(DataProvider.DistanceProgress);
            // Look-ahead point along the line. At closeness 0.5 with a curve output of 0.5, it
            // lies 16 units past the car's progress.
            float off   = DataProvider.DistanceProgress + Mathf.Lerp(min, max, m_forwardOffsetAdjust.Evaluate(speedFactor));
            pos2        = DataProvider.CameraLine.GetPoint(off);
            forwd       = DataProvider.CameraLine.GetForward(DataProvider.DistanceProgress + m_rotationDistance);
        }

        // Flattening to the horizontal plane keeps the camera rotation to yaw only.
        Vector3 rotateDir = forwd;
        rotateDir.y = 0;
        rotateDir.Normalize();

        // Turns the side axis onto the track direction. The forward vector used for the offset
        // then points perpendicular to the track, on a side chosen by handedness.
        Quaternion rotation = Quaternion.FromToRotation(UserProfile.IsLeftHanded ? Vector3.right : Vector3.left, rotateDir);
        float angle = Quaternion.Angle(m_currentAngle, rotation);
        float ele = m_angleAdjust.Evaluate(angle / 180.0f);

        bool reset = m_oldLeftHanded != UserProfile.IsLeftHanded;
        // The slerp fraction is rate times deltaTime, so the easing speed does not depend on frame
        // rate.
        m_currentAngle = reset ? rotation : Quaternion.Slerp(m_currentAngle, rotation, ele * Time.deltaTime);

        Vector3 carPos = DataProvider.WorldPosition;
        Vector3 pos3 = carPos;
        Vector3 dist = pos - carPos;
        float d = dist.magnitude;

        // Distance normalised over the attraction ramp, for example d = 37.5 gives 0.5 before the
        // curve. The result blends the look-at point from the look-ahead point toward the car.
        float eee = m_carAttraction.Evaluate(Mathf.Clamp01((d - m_carAttractionStart)/ (m_carMaxDistanceTreshold - m_carAttractionStart)));
        m_camLookAt = Vector3.Lerp(pos2, pos3, eee);            

        // Height rises by up to 30% at full speed, for example 30 becomes 39 at a speed factor of
        // 1.
        m_camPosition = new Vector3(m_camLookAt.x, m_camLookAt.y + height + height * 0.3f * speedFactor, m_camLookAt.z);
        // Horizontal offset of length distance along the smoothed yaw direction.
        m_camPosition += (m_currentAngle * Vector3.forward) * distance;

        camera.fieldOfView = 60;
        // Recorded after the reset check, so a handedness change causes only one snap.
        m_oldLeftHanded = UserProfile.IsLeftHanded;
    }

    //=================================
    private void TabletCameraGUI()
    {
        m_forwardMin = DebugUI.FloatInput("Forward Min: ", m_forwardMin);
        m_forwardMax = DebugUI.FloatInput("Forward Max: ", m_forwardMax);
        m_rotationDistance = DebugUI.FloatInput("Rotation distance: ", m_rotationDistance);
        m_speedFactorMod = DebugUI.FloatInput("Speed factor mod: ", m_speedFactorMod);
        m_carMaxDistanceTreshold = DebugUI.FloatInput("Car Max Distance Treshold: ", m_carMaxDistanceTreshold);
        m_carAttractionStart = DebugUI.FloatInput("Car Attraction Start: ", m_carAttractionStart);
        m_heightLerpProportion = DebugUI.FloatSlider("Camera closeness: ", m_heightLerpProportion, 0.0f, 0.9f);
    }

    private void CameraDebugGUI()
    {
        TabletCameraGUI();
    }
    
    /// <summary>
    /// The debug panel is tied to the enabled state, which the DataProvider setter and LateUpdate
    /// toggle.
    /// </summary>
    private void OnEnable()
    {
        DebugUI.Register(c_UIModuleName, CameraDebugGUI);
    }

    private void OnDisable()
    {
        DebugUI.UnRegister(c_UIModuleName);
    }

    private void OnDrawGizmos()
    {
    }
}
