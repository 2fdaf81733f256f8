using UnityEngine;
using System.Collections.Generic;
using System;
using Master.Operations;

public class CarControl: MonoBehaviour
{
    // how much to reset mouse-based aim point (in viewport coords)
    private const float c_aimPointResetViewportX = 0.8f;
    private const string c_debugModuleName = "CarControl";
    private const string c_mouseMode = "Mouse Mode";
    private const string c_touchButtons = "Touch Buttons Direct";
    private const string c_touchButtonsLazy = "Touch Buttons Lazy";

    [SerializeField]
    private Transform m_carNose = null;

    [SerializeField]
    private AnimationCurve m_steerRateVsAngle;
    [SerializeField]
    private AnimationCurve m_steerRateVsCarSpeed;
    [SerializeField]
    private Camera m_camera;
    
    [SerializeField]
    private Vector2 m_thumbstickSensitivity = new Vector2(0.7f, 2.0f);

    [SerializeField]
    private float m_steerLimit = 30.0f;
    [SerializeField]
    private float m_steerRate = 70.0f;
    [SerializeField]
    private float m_steerRateMaxAngle = 20.0f;
    [SerializeField]
    private float m_steerRateMaxCarSpeed = 70.0f;
    [SerializeField]
    private float m_steerDeadDistance = 3.0f;
    [SerializeField]
    private float m_accelerationMax = 40.0f;

    [SerializeField]
    private bool m_controlsEnabled = true;

    [SerializeField]
    private bool m_useAutoBraking = true;

    [SerializeField]
    private float m_velocityForAutoBrake = 1.0f;

    [SerializeField]
    private bool m_brakeOnBoth = true;

    private class ActiveAssistZone {
        public GameObject Zone;
        public SpeedAssistZone.SpeedAssistTypes Type;
        public float SpeedKMH;
        public bool SpeedReached = false;
        public bool Deactivated = false;
    }

    private bool m_speedAssistEnabled = true;

    private List<ActiveAssistZone> m_activeZones = new List<ActiveAssistZone>();

    // Flags updated per frame on whether steering should be biased towards acceleration or brakes
    // for the coast/brake speed assist zones
    private bool m_forceAssistBrake = false;
    private bool m_forceAssistCoast = false;

    private float m_speedLimit;

    private CarPhysicsNew m_carPhysics;
    private ICarState m_carState;

    private float m_steerCurrent;

    // Set by the question script to indicate that the player no longer
    //  needs to steer towards a reset arrow
    bool m_forceArrowReset = false;

    // m_controllsEnabledOverride and m_autoBrakeOverride:
    //  these booleans optionally override our auto-brake and manual-controls-enable modes.
    //  uses include in the debug state override menu, and after crashing.
    System.Nullable<bool> m_controllsEnabledOverride = null;
    System.Nullable<bool> m_autoBrakeOverride = null;

    private UserState m_racerState;
    private bool m_endRace;

    private int m_inputLayerMask;

    private MagicArrow m_magicArrow = null;
    private RaceTouchInput m_touchInput = null;
    // car nose may be overridden to, e.g., to provide aiming cues relative to a spline
    private Transform m_carNoseOverride = null;

    // Delegate for the current input method
    Action<bool> UpdateMethod = null;

    // debug gizmo fields, only used for the CRT surface
    Vector2 GIZMO_ScreenTouchPos = Vector2.zero;
    Vector2 GIZMO_EffectiveScreenTouchPos = Vector2.zero;

    public void EnterAssistZone(GameObject obj, SpeedAssistZone.SpeedAssistTypes mode, float speedKMH)
    {
        m_activeZones.Add(new ActiveAssistZone {Zone = obj, Type = mode, SpeedKMH = speedKMH});
    }

    public void ExitAssistZone(GameObject obj)
    {
        m_activeZones.RemoveAll((ActiveAssistZone zone) => {return zone.Zone == obj;});
    }

    public bool ControlEnabled
    {
        get
        {
            return m_controllsEnabledOverride ?? m_controlsEnabled;
        }
        set
        {
            m_controlsEnabled = value;

            // hack to not let crashed cars move!
            if (!m_controlsEnabled && m_carPhysics != null)
            {
                m_carPhysics.Acceleration = 0;
                m_carPhysics.Brake = 1f;
            }
        }
    }
    public void SetControlEnabledOverride(bool value)
    {
        m_controllsEnabledOverride = value;
    }

    public void ResetControlEnabledOverride()
    {
        m_controllsEnabledOverride = null;
    }

    // used by the question mode
    public bool ForceArrowReset
    {
        get { return m_forceArrowReset; }
        set { m_forceArrowReset = value; }
    }

    public bool? AutoBrakeOverride
    {
        get { return m_autoBrakeOverride; }
        set { m_autoBrakeOverride = value; }
    }

    public bool ForceAssistBrake
    {
        get { return m_forceAssistBrake; }
    }

    public bool ForceAssistCoast
    {
        get { return m_forceAssistCoast; }
    }

    public float SpeedLimit
    {
        get { return m_speedLimit; }
        set { m_speedLimit = value; }
    }

    public Camera GameCamera
    {
        get { return m_camera; }
        set { m_camera = value; }
    }

    public bool ArrowVisibility
    {
        get { return (m_magicArrow != null) ? m_magicArrow.ArrowVisibility : false; }
        set
        {
            if (m_magicArrow != null && UpdateArrow)
            {
                m_magicArrow.ArrowVisibility = value;
            }
        }
    }

    public MagicArrow Arrow
    {
        get { return m_magicArrow; }
        set {

            m_magicArrow = value;

            if (m_magicArrow != null)
            {
                m_magicArrow.LapMonitor = GetComponent<CarLap>();

                // We set the magic arrow to be a child of
                // the car's nose, because only then will
                // the position of the magic arrow always
                // remain at the center of the user's view.
                m_magicArrow.transform.parent = m_carNose;
                m_magicArrow.transform.localPosition = Vector3.zero;

                UpdateArrow = true;
            }
        }
    }

    // may be set by a tertiary system in order to redirect the magic arrow
    // to, e.g., track center or the next speed assist zone
    public bool UpdateArrow { get; set; }

    public Transform CarNoseOverride
    {
        get { return m_carNoseOverride; }

        // NB: may only be used when overriding the car nose; otherwise will not work
        set { m_carNoseOverride = value; }
    }

    void Start()
    {
        m_carPhysics = GetComponent<CarPhysicsNew>();

        if(GameSession.IsValid)
        {
            m_carState = GameSession.Users.LocalUser;
            m_racerState = GameSession.Users.LocalUser;
        }

        KERSAudio kersAudio = gameObject.GetComponent<KERSAudio>();
        if (kersAudio == null)
        {
            kersAudio = gameObject.AddComponent<KERSAudio>();
        }
        kersAudio.CarPhysics = m_carPhysics;

        m_inputLayerMask = 1 << LayerMask.NameToLayer("InputPointer");

        m_resetToTrackAllowed = true;

        m_touchInput =  FindObjectOfType(typeof(RaceTouchInput)) as RaceTouchInput;

        
        GetAimPointFromCarOrientation(out m_previousScreenSpaceAimPoint);

        // Enable controls again here because something is causing it to test false
        m_controlsEnabled = true;

        bool isIOSdevice = (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android );
        if (isIOSdevice)
        {
            if (!UserProfile.DirectControls)
            {
                SetMode(2);
            }
            else
            {
                SetMode(1);
            }
        }
        else // using a computer with a mouse or a touch screen
        {
            SetMode(0);
        }
    }

    void LateUpdate()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            m_speedAssistEnabled = !m_speedAssistEnabled;
        }

        if (GameSession.IsValid)
        {
            ERaceStates raceState = GameSession.RaceState.State;

            m_carPhysics.ForceBrake = true;

            if (raceState == ERaceStates.RollingStart ||
                raceState == ERaceStates.Racing ||
                raceState == ERaceStates.WaitingToFinish ||
                raceState == ERaceStates.Done)
            {
                bool carInGarage = (m_carState.CarState & MicroF1.GameData.CarStateFlags.DisableVisibility) != 0;

                ArrowVisibility = !carInGarage && !m_endRace;

                m_carPhysics.ForceBrake = false;
            }

            if (m_racerState != null && !m_endRace)
            {
                if (m_racerState.State == EUserState.Completed)
                {
                    m_endRace = true;
                }
            }
            else if (m_racerState == null)
            {
                m_racerState = GameSession.Users.FindByCarPointer(gameObject);
            }
        }

        // the following is mostly for the net car, but should be harmless for the local one
        if (m_carState != null && !ControlEnabled)
        {
            m_carState.KERSInUse = false;
            m_carPhysics.Acceleration = 0;
        }

        if (UpdateMethod != null)
        {
            UpdateMethod(m_carState == null || ControlEnabled);
        }
    }

    private void TouchInputButtonsDirectMethod(bool permitAccel)
    {
        
        ArrowVisibility = false;

        Transform carNose = ((m_carNoseOverride == null) ? m_carNose : m_carNoseOverride);

        // reset mouse position for next frame
        Vector2 mousePosition = Vector2.zero;

        if (ForceArrowReset)
        {
            Vector3 screenPoint = m_camera.WorldToScreenPoint(carNose.position + carNose.forward * 20f);
            mousePosition.x = screenPoint.x;
            mousePosition.y = screenPoint.y;
        }
        else // use the aim point from the previous frame
        {
            mousePosition = m_touchInput.TouchPointRaw(m_previousScreenSpaceAimPoint);
        }

        bool reverseAction = false; // as if the player took their finger off the accel because they wanted to reverse
        bool accelerateAction = permitAccel;
        bool brakeAction = m_touchInput.ActionDown && permitAccel;

        bool kersAction = false;

        // next frame, aim towards where the mouse is right now
        m_previousScreenSpaceAimPoint = mousePosition;

        // do the computation that converts from an aim point and a set of player button states to the resulting steering
        ScreenSpaceSteeringImpl(mousePosition, reverseAction, accelerateAction, brakeAction, kersAction);
    }

    private void TouchInputButtonsLazyMethod(bool permitAccel)
    {
        bool reverseAction = false; // as if the player took their finger off the accel because they wanted to reverse
        bool accelerateAction = permitAccel;
        bool brakeAction = m_touchInput.ActionDown && permitAccel;

        bool kersAction = false;

        ArrowVisibility = false;

        bool isTouching;
        bool voluntaryInput;

        // if the game is active, we have arrows, and we have NOT been asked to reset facing forward,
        // then allow them to aim anywhere
        Vector2 effectiveMousePosition;
        if (GameSession.RaceState.State == Master.Operations.ERaceStates.Racing && !ForceArrowReset)
        {
            Vector2 mousePosition = m_touchInput.TouchPointScaledOffset(m_thumbstickSensitivity, out isTouching, out voluntaryInput);

            if (isTouching)
            {
                // an optimization to decrease the number and complexity of viewport 'projection' raycasts,
                // the mouse position to screen-space 'offset' is only calculated on one frame: on the first frame
                // after the player stops steering their car.
                if (voluntaryInput)
                {
                    Vector2 aimPointOffset;
                    bool hit = GetAimPointFromCarOrientation(out aimPointOffset);

                    if (hit)
                    {
                        m_screenSpaceAimPointOffset = mousePosition - aimPointOffset;
                    }
                    else
                    {
                        m_screenSpaceAimPointOffset = Vector2.zero;
                    }
                }

                // aim towards wherever is currently being touched, *offset* by wherever the player last released
                // the touchpad, in order to prevent the car 'jerking' towards new places when the player removes
                // their finger from the touchscreen.
                //
                // NOTE: because we are subtracting the offset instead of adding it, it is a vector back to the
                // centerline of the game.  We used to ADD the offset, so the offset was a vector directly from
                // the touch position to the centerline of the game.
                effectiveMousePosition = mousePosition - m_screenSpaceAimPointOffset;
            }
            else // not touching anything
            {
                // carry over the aim from the previous frame
                effectiveMousePosition = m_previousScreenSpaceAimPoint;
            }

            // note that the 'GIZMO_' params are only actually used when we're using the CRT tablet,
            // and only for drawing the gizmo; they are executed unconditionally to simplify the code.
            GIZMO_ScreenTouchPos = mousePosition;
        }
        else // the game isn't running, or the player has pressed the reset button
        {
            // reset the aim to directly forward (where the magic arrow is in touch mode by default)
            GetAimPointFromCarOrientation(out effectiveMousePosition);
        }

        GIZMO_EffectiveScreenTouchPos = effectiveMousePosition;

        // do the computation to convert the 'mouse position', sort of an aim point, into a steering position
        m_previousScreenSpaceAimPoint = effectiveMousePosition;
        ScreenSpaceSteeringImpl(effectiveMousePosition, reverseAction, accelerateAction, brakeAction, kersAction);
    }


// assumes that camera aim Z = 10, car bumper Z = 20, and the former is visible
bool GetAimPointFromCarOrientation(out Vector2 result)
{
    // buttons are on the right for right-handed players, and on the left otherwise

    float comfortableAimXViewportCoordinate = UserProfile.IsLeftHanded ? 1.0f - c_aimPointResetViewportX : c_aimPointResetViewportX;

    Vector3 screenPlaneA = m_camera.ViewportToWorldPoint(new Vector3(comfortableAimXViewportCoordinate, 0.5f, 10f));
    Vector3 screenPlaneB = m_camera.ViewportToWorldPoint(new Vector3(comfortableAimXViewportCoordinate, 0.5f, 20f));
    Vector3 screenPlaneC = m_camera.ViewportToWorldPoint(new Vector3(comfortableAimXViewportCoordinate, 0.2f, 10f));
    var screenPlane = new Plane(screenPlaneA, screenPlaneB, screenPlaneC);

    Transform carNose = ((m_carNoseOverride == null) ? m_carNose : m_carNoseOverride);

    var carNoseRay = new Ray(carNose.position, carNose.parent.forward);

    float distance;
    bool hitScreenPlane = screenPlane.Raycast(carNoseRay, out distance);

    if (hitScreenPlane)
    {
        Vector3 dist = carNoseRay.GetPoint(distance);
        Vector2 screenPos = m_camera.WorldToScreenPoint(dist);
        screenPos.y = Mathf.Clamp(screenPos.y, 0, Screen.height);
        result = screenPos;
        return true;
    }
    else
    {
        result = Vector2.zero;
        return false;
    }
}

    private void ScreenSpaceSteeringImpl(Vector3 screenSpaceAimPoint, bool reverseAction, bool accelerateAction, bool brakeAction, bool kersAction)
    {
        Ray cameraAimRay = m_camera.ScreenPointToRay(screenSpaceAimPoint);

        RaycastHit hit;
        Vector3 worldSpaceAimPoint = Vector3.zero;

        bool validHit = Physics.Raycast(cameraAimRay, out hit, float.PositiveInfinity, m_inputLayerMask);

        Transform carNose = ((m_carNoseOverride == null) ? m_carNose : m_carNoseOverride);

        if (validHit)
        {
            // NOTE/HACK: aim point may hit the wrong layer if trying to aim at the roof
            // of a bridge; will cause screen shake, which the tactical council thus far
            // believes is more annoying than permitting this behavior
            worldSpaceAimPoint = hit.point;

            bool testNotPointingAtRoof = (worldSpaceAimPoint.y - carNose.position.y) <= 4.0f;

            if (!testNotPointingAtRoof)
            {
                // try firing another ray from directly over the hit point, 
                // to see if, in fact, we can find the track/road
                cameraAimRay.origin = worldSpaceAimPoint + cameraAimRay.direction;

                if (Physics.Raycast(cameraAimRay, out hit, float.PositiveInfinity, m_inputLayerMask))
                {
                    worldSpaceAimPoint = hit.point;
                    validHit = true;
                }
            }
        }

        WorldPointSteeringImpl(worldSpaceAimPoint, reverseAction, accelerateAction, brakeAction, kersAction, validHit);
    }

    private void WorldPointSteeringImpl(Vector3 worldSpaceAimPoint, bool reverseAction, bool accelerateAction, bool brakeAction, bool kersAction)
    {
        WorldPointSteeringImpl(worldSpaceAimPoint, reverseAction, accelerateAction, brakeAction, kersAction, true);
    }

    private void WorldPointSteeringImpl(Vector3 worldSpaceAimPoint, bool reverseAction, bool accelerateAction, bool brakeAction, bool kersAction, bool validHit)
    {
        // if the game is running normally, and the player is at a speed capped zone, then force all car steering modes
        // to engage into the accelerate region
        accelerateAction = ControlEnabled;

        // these will eventually be read by the car's physics controller and simulated accordingly
        float yaw = 0;  // left & right
        float accel = 0;  // forward & 'reverse'
        float brake = (ControlEnabled) ? 0f : 1f;

        m_forceAssistBrake = false;
        m_forceAssistCoast = false;

        float speedKMH = m_carPhysics.Metrics.SpeedKMH;

        // Checks if any zones are considered to be "assist zones"
        bool invalidZones = false;
        for (int i = 0; i < m_activeZones.Count; i++)
        {
            // Checks if either the zone is a brake-zone, or a brake-once-zone
            ActiveAssistZone zone = m_activeZones[i];

            if (zone.Zone == null)
            {
                invalidZones = true;
            }
            else if (!zone.Deactivated)
            {
                if (zone.Type == SpeedAssistZone.SpeedAssistTypes.BrakeThenCoast || zone.Type == SpeedAssistZone.SpeedAssistTypes.BrakeOnce)
                {
                    // The player is not slower than the speed-cap zone's socal "speed limit"
                    if (speedKMH > zone.SpeedKMH)
                    {
                        if (!zone.SpeedReached)
                        {
                            m_forceAssistBrake = true;
                        }
                        else
                        {
                            m_forceAssistCoast = true;
                        }
                    }
                    else
                    {
                        // Continuous brake zone, loop forever
                        if (zone.Type == SpeedAssistZone.SpeedAssistTypes.BrakeThenCoast)
                        {
                            zone.SpeedReached = true;
                        }

                        // Once-only brake zone; after you slow down, this is disabled until
                        // the car leaves the zone
                        else if (zone.Type == SpeedAssistZone.SpeedAssistTypes.BrakeOnce)
                        {
                            zone.Deactivated = true;
                        }
                    }
                }
                else if (zone.Type == SpeedAssistZone.SpeedAssistTypes.CoastOnly)
                {
                    if (speedKMH > zone.SpeedKMH)
                    {
                        m_forceAssistCoast = true;
                    }
                    else
                    {
                        zone.SpeedReached = true;
                    }
                }
            }
        }
        // remove the zones that have been destroyed:
        // (they might be destroyed, e.g. as part of the mission, and the script
        // doesn't have a way to tell us about them since they're fully decoupled,
        // beyond the GameObject reference itself)
        if (invalidZones)
        {
            m_activeZones.RemoveAll((ActiveAssistZone zone) => {return zone.Zone == null;});
        }

        // KERS bias just overrides speed assist coast
        if (kersAction && m_carState != null && m_carState.KERSAmount > 0)
        {
            m_forceAssistCoast = false;
        }

        if (validHit)
        {
            // accelerate action
            if (accelerateAction)
            {
                accel = 1f;
            }
            else
            {
                accel = 0f;
            }

            Transform carNose = ((m_carNoseOverride == null) ? m_carNose : m_carNoseOverride);

            // the following acts as our automatic braking mechanism
            bool shouldAutoBrake = false;
            if (m_useAutoBraking)
            {
                if (rigidbody.velocity.sqrMagnitude > m_velocityForAutoBrake * m_velocityForAutoBrake)
                {
                    float velocityForwardComponent = Vector3.Dot(rigidbody.velocity, carNose.forward);

                    bool movingForward = (velocityForwardComponent > float.Epsilon);
                    bool movingBackward = (velocityForwardComponent < -float.Epsilon);

                    shouldAutoBrake = (movingForward && reverseAction) || (movingBackward && accelerateAction);
                }
            }

            // brake action, including auto-brake, and then any speed assistant braking zones
            if (shouldAutoBrake || brakeAction)
            {
                brake = 1.0f;

                // disables accel while braking
                accel = 0.0f;
            }

            Vector3 toAim = (worldSpaceAimPoint - carNose.position);

            float distance = 0f;
            Vector3 toAimNormal = toAim.normalized;

            distance = toAim.magnitude;
            distance = Mathf.Min(distance, m_accelerationMax);

            yaw = Vector3.Angle(toAimNormal, carNose.right);
            yaw = -(yaw - 90);

            // The steer rate is dependent on the car's speed, such that the
            // faster your are, the faster you steer so that you can start verge takes
            float steerRate = m_steerRate;

            float relativeCarSpeed = Mathf.Min(m_carPhysics.Speed, m_steerRateMaxCarSpeed) / m_steerRateMaxCarSpeed;
            float steerRateCarSpeedPercent = m_steerRateVsCarSpeed.Evaluate(relativeCarSpeed);

            // limit steering (by 0-30) degrees depending on percentage of car speed
            float currentSteerLimit = m_steerLimit * steerRateCarSpeedPercent;
            yaw = Mathf.Clamp(yaw, -currentSteerLimit, currentSteerLimit);

            float steerDiff = yaw - m_steerCurrent;
			float steerPercent = Mathf.Min(Mathf.Abs(steerDiff), m_steerRateMaxAngle) / m_steerRateMaxAngle;
            float steerRateProperty = m_steerRateVsAngle.Evaluate(steerPercent) * steerRate;

            m_steerCurrent = Mathf.MoveTowards(m_steerCurrent, yaw, steerRateProperty * Time.deltaTime) ;

            if (m_magicArrow != null && UpdateArrow)
            {
                m_magicArrow.SpeedAssistEnabled = m_speedAssistEnabled;
                m_magicArrow.SetArrow(worldSpaceAimPoint, reverseAction, accelerateAction, brakeAction, m_forceAssistBrake, kersAction, m_carPhysics.Speed, toAimNormal, distance);
            }

            if (distance < m_steerDeadDistance)
            {
                m_steerCurrent = 0;
                ArrowVisibility = false;
            }
            else 
            {
                ArrowVisibility = true;
            }  

        }
        else
        {
            ArrowVisibility = false;
        }

        float forcedSpeedLimit = m_speedLimit;

        bool shouldForceBrakeToAppropriateSpeed = false;

        if (AutoBrakeOverride ?? shouldForceBrakeToAppropriateSpeed)
        {
        }

        if (forcedSpeedLimit > 0 && !reverseAction)
        {
            float diff = m_carPhysics.Speed - forcedSpeedLimit;

            if (diff > 0)
            {
                if (diff > 10)
                {
                    diff -= 10;
                    brake = Mathf.Max(brake, 0.05f * Mathf.Min(diff, 20));
                    accel = 0;
                }
                else
                {
                    accel = Mathf.Clamp(0.3f - 0.035f * Mathf.Min(diff, 10), 0, accel);
                }
            }
        }

        if (m_resetToTrackAllowed && ActionManager.Instance.GetAction(InputAction.ResetCar))
        {
            GameSession.Users.LocalUser.RequestReset();
        }

        m_carPhysics.Steering = m_steerCurrent;
        m_carPhysics.Acceleration = (m_forceAssistCoast || m_forceAssistBrake) ? 0 : accel;
        m_carPhysics.Brake = m_forceAssistBrake ? 1 : brake;

        m_carPhysics.Reverse = reverseAction;   

        if (m_carState != null)
        {
            bool reverseButton = ActionManager.Instance.GetAction(InputAction.Reverse);

            // IF the game is running normally
            if (GameSession.RaceState.State == Master.Operations.ERaceStates.Racing)
            {
                // Determine if KERS is being used, before then its check throughout the final smoothing phase
                m_carState.KERSInUse = (ActionManager.Instance.GetAction(InputAction.Boost) || kersAction) && 
                                        accelerateAction && 
                                        !reverseAction && 
                                        m_carState.KERSAmount > 0;

                if (ActionManager.Instance.GetAction(InputAction.DRS) && !reverseButton)
                {
                    m_carState.DRSInUse = true;
                }

                if (m_carState.KERSInUse)
                {
                    m_carPhysics.UsingKERS = true;
                    m_carState.KERSAmount = Mathf.Clamp(m_carState.KERSAmount - Time.deltaTime, 0, float.MaxValue);
                }
                else
                {
                    m_carPhysics.UsingKERS = false;
                }
            }

            if (reverseButton)
            {
                m_carState.DRSInUse = false;
                m_carState.DRSAvailable = DRSState.Unavailable;
            }
        }
    }

    private Vector2 m_screenSpaceAimPointOffset = Vector2.zero;



    private Vector2 m_previousScreenSpaceAimPoint = Vector2.zero;

    private void MouseInputMethod(bool permitAccel)
    {
        bool reverseAction = (ActionManager.Instance.GetAction(InputAction.Reverse) && permitAccel);
        bool accelerateAction = (ActionManager.Instance.GetAction(InputAction.Accelerate) && permitAccel);
        bool kersAction = (ActionManager.Instance.GetAction(InputAction.Boost) && permitAccel);
        bool brakeAction = ((ActionManager.Instance.GetAction(InputAction.Brake) || (m_brakeOnBoth && reverseAction && accelerateAction)) && permitAccel);

        Vector2 mousePosition = Input.mousePosition;

        ScreenSpaceSteeringImpl(mousePosition, reverseAction, accelerateAction, brakeAction, kersAction);
    }

    private bool m_resetToTrackAllowed = true;


    string[] m_modes = new string[] { c_mouseMode, c_touchButtons, c_touchButtonsLazy}; // Debug menu uses multiple modes of inputs
    int m_mode = -1;

    void OnEnable()
    {
        DebugUI.Register(c_debugModuleName, CarControlDebugGUI);
    }

    void OnDisable()
    {
        DebugUI.UnRegister(c_debugModuleName);
    }

    void CarControlDebugGUI()
    {
        int selectedMode = GUILayout.SelectionGrid(m_mode, m_modes, Mathf.Min(m_modes.Length, 10));
        SetMode(selectedMode);
    }

    void SetMode(int newmode)
    {
        if (m_mode != newmode)
        {
            string mode = m_modes[newmode];

            switch (mode)
            {
                 case c_mouseMode:
                     UpdateMethod = MouseInputMethod; 
                    break; 
                 case c_touchButtons:
                     UpdateMethod = TouchInputButtonsDirectMethod; 
                    break; 
                 case c_touchButtonsLazy:
                     UpdateMethod = TouchInputButtonsLazyMethod; 
                    break;
            }

            m_mode = newmode;
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.white;
        Gizmos.DrawCube(m_camera.ScreenToWorldPoint(
            new Vector3(GIZMO_ScreenTouchPos.x, GIZMO_ScreenTouchPos.y, m_camera.nearClipPlane + 20)
            ), Vector3.one * 0.1f );

        Gizmos.color = Color.blue;
        Gizmos.DrawCube(m_camera.ScreenToWorldPoint(
            new Vector3(GIZMO_EffectiveScreenTouchPos.x, GIZMO_EffectiveScreenTouchPos.y, m_camera.nearClipPlane + 20)
            ), Vector3.one * 0.4f);
    }
}
