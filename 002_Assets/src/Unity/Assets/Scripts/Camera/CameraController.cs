/*
 * Drives the camera on this GameObject from CameraFrame values, which are either set directly or
 * polled each frame from a CameraFrameProvider, and can blend toward a new frame over time.
 * SetFrame and SetFrameProvider record the start frame, the end frame and the transition.
 * LateUpdate then advances a timer, eases it, interpolates m_lerpedFrame between start and end,
 * and places the camera from the result. m_startFrame, m_endFrame and m_lerpedFrame are shared by
 * these paths, and GetFrame hands out copies of them, so a frame or provider must have been
 * supplied first.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class CameraController : MonoBehaviour
{
    /// <summary>
    /// Settings for one blend: Time is its length in seconds, UseRealtime runs it on unscaled clock
    /// time, and each Seperate flag lets one frame channel follow its own curve.
    /// </summary>
    [Serializable]
    public class Transition
    {
        //The different types of transitions between cameras
        public enum TransitionMethod
        {
            /// <summary>
            /// Instant jumps to the end frame on the next LateUpdate and reports completion there.
            /// </summary>
            Instant,
            Linear,
            /// <summary>
            /// Smooth applies the smoothstep ease 3t² − 2t³.
            /// </summary>
            Smooth,
            /// <summary>
            /// Curve eases t through Curve; if Curve is null the blend stays linear.
            /// </summary>
            Curve
        }

        public float Time = 1.0f;
        public bool  UseRealtime = false;
        public TransitionMethod Method = TransitionMethod.Instant;
        public AnimationCurve Curve = null;

        /// <summary>
        /// Each per-channel curve receives the already eased t and returns that channel's blend
        /// factor.
        /// </summary>
        public bool SeperateRadiusCurve = false;
        public AnimationCurve RadiusCurve = null;

        public bool SeperateRotationCurve = false;
        public AnimationCurve RotationCurve = null;

        public bool SeperateTargetCurve = false;
        public AnimationCurve TargetCurve = null;

        public bool SeperateFOVCurve = false;
        public AnimationCurve FOVCurve = null;

        public bool SeperateOffsetCurve = false;
        public AnimationCurve OffsetCurve = null;
    }

    //Keeps track of the current state of the controller
    private enum CameraState
    {
        None,
        Transitioning
    }

    //Private properties
    [SerializeField]
    private CameraFrameProvider m_frameProvider = null;

    [SerializeField]
    private CameraConstraint[] m_constraints = null;

    /// <summary>
    /// None shows m_endFrame directly; Transitioning makes LateUpdate blend m_startFrame toward
    /// m_endFrame.
    /// </summary>
    private CameraState m_state = CameraState.None;
    private Transition m_transition = null;
    private float m_transitionTimer = 0;
    private float m_lastTime = 0;
    private CameraFrame m_startFrame = null;
    private CameraFrame m_endFrame = null;
    /// <summary>
    /// Owned by this controller and rewritten in place; it holds the frame most recently applied
    /// during a blend.
    /// </summary>
    private CameraFrame m_lerpedFrame = null;

    /// <summary>
    /// Invoked from LateUpdate with the finished transition when a blend completes.
    /// </summary>
    public Action<Transition> TransitionFinished;

    public float InterpTime
    {
        get
        {
            if(m_state == CameraState.None)
            {
                return 1.0f;
            }

            // Raw progress without easing, e.g. 0.5 s into a 2 s transition gives 0.25.
            return Mathf.Clamp01(m_transitionTimer / m_transition.Time);
        }
    }

    public CameraConstraint[] Constraints
    {
        get { return m_constraints;  }
        set { m_constraints = value; }
    }

    public CameraFrame GetFrame()
    {
        if(m_state == CameraState.Transitioning)
        {
            // Copies are returned so callers cannot change the frames this controller keeps
            // blending.
            return m_lerpedFrame.Copy();
        }

        return m_endFrame.Copy();
    }

    public CameraFrameProvider CurrentFrameProvider
    {
        get { return m_frameProvider; }
        set { SetFrameProvider(value); }
    }

    public void SetFrameProvider(CameraFrameProvider provider)
    {
        SetFrameProvider(provider, null);
    }

    public void SetFrameProvider(CameraFrameProvider provider, Transition transition)
    {
        // A null provider only clears the provider; the current frames stay in place.
        m_frameProvider = provider;
        if(m_frameProvider != null)
        {
            // Passing true keeps the provider assigned, unlike the public SetFrame overloads.
            SetFrame(m_frameProvider.GetFrame(), transition, true);
        }
    }

    public void SetFrame(CameraFrame frame)
    {
        SetFrame(frame, null);
    }

    public void SetFrame(CameraFrame frame, Transition transition)
    {
        SetFrame(frame, transition, false);
    }

    private void SetFrame(CameraFrame frame, Transition transition, bool fromProvider)
    {
        if(fromProvider == false)
        {
            // A manually set frame detaches any provider, otherwise LateUpdate would replace the
            // end frame with the provider's next frame.
            m_frameProvider = null;
        }

        if(transition == null)
        {
            // Without a transition, the start, end and displayed frames all become the new frame
            // and any running blend stops.
            m_startFrame = frame;
            m_endFrame = frame;
            m_lerpedFrame = m_endFrame.Copy();
            m_state = CameraState.None;
        }
        else
        {
            // Resetting the clock here keeps the first realtime step from including time that
            // passed before this transition began.
            m_lastTime = Time.realtimeSinceStartup;
            m_endFrame = frame;

            if(m_lerpedFrame == null)
            {
                // With no frame shown yet there is nothing to blend from, so the timer starts at
                // the full length and the next LateUpdate lands on the end frame.
                m_transitionTimer = transition.Time;
                m_startFrame = m_endFrame;
                m_lerpedFrame = m_endFrame.Copy();
            }
            else
            {
                m_transitionTimer = 0;
                // Blending from a copy of the displayed frame lets a new transition start in the
                // middle of a blend without a jump.
                m_startFrame = m_lerpedFrame.Copy();
            }

            m_state = CameraState.Transitioning;
        }

        m_transition = transition;
    }

    // Use this for initialization
    void Start ()
    {
        if(m_frameProvider != null)
        {
            // Takes the provider's frame as the end frame so the first LateUpdate has something to
            // show.
            m_endFrame = m_frameProvider.GetFrame().Copy();
        }
    }
	
	// Update is called once per frame
	void LateUpdate ()
    {
        float currentTime = Time.realtimeSinceStartup; 

        if(m_frameProvider != null)
        {
            // The provider is polled every frame, so the end frame follows a moving provider even
            // during a blend.
            m_endFrame = m_frameProvider.GetFrame();
        }

        if(m_endFrame != null)
        {
            //If we are not transitioning, simply update the camera
            if(m_state == CameraState.None ||
              (m_transition != null && m_transition.Method == Transition.TransitionMethod.Instant))
            {
                // Keeps m_lerpedFrame equal to what is shown so that a later transition starts
                // from here; CopyTo does nothing while m_lerpedFrame is still null.
                m_endFrame.CopyTo(m_lerpedFrame);
                UpdateCamera(m_endFrame);

                if(m_state == CameraState.Transitioning)
                {
                    //We just ended this transiton.  Ensure the copied frame has the entire 
                    //transitioned frame in it
                    m_state = CameraState.None;
                    if(TransitionFinished != null)
                    {
                        TransitionFinished( m_transition );
                    }
                }
            }
            else if(m_state == CameraState.Transitioning)
            {
                //Otherwise, lerp between the two values
                if(m_transition.UseRealtime)
                {
                    // Realtime mode measures the time since the previous LateUpdate or SetFrame
                    // and ignores Time.timeScale.
                    m_transitionTimer += currentTime - m_lastTime;
                }
                else
                {
                    m_transitionTimer += Time.deltaTime;
                }
                float t = Mathf.Clamp01(m_transitionTimer / m_transition.Time);

                if(m_transition.Method == Transition.TransitionMethod.Smooth)
                {
                    // Smoothstep: e.g. t = 0.25 becomes 2.5 × 0.0625 = 0.15625, while 0 and 1 map
                    // to themselves.
                    t = (3 - (2 * t)) * Mathf.Pow(t, 2);
                }
                else if(m_transition.Method == Transition.TransitionMethod.Curve &&
                        m_transition.Curve != null)
                {
                    t = m_transition.Curve.Evaluate(t);
                }

                // Channels without a separate curve share the eased t.
                float radT = (m_transition.SeperateRadiusCurve ? m_transition.RadiusCurve.Evaluate(t) : t);
                float rotT = (m_transition.SeperateRotationCurve ? m_transition.RotationCurve.Evaluate(t) : t);
                float targetT = (m_transition.SeperateTargetCurve ? m_transition.TargetCurve.Evaluate(t) : t);
                float fovT = (m_transition.SeperateFOVCurve ? m_transition.FOVCurve.Evaluate(t) : t);
                float offsetT = (m_transition.SeperateOffsetCurve ? m_transition.OffsetCurve.Evaluate(t) : t);
                
                m_lerpedFrame.Lerp(m_startFrame, m_endFrame, radT, rotT, targetT, fovT, offsetT);
                UpdateCamera(m_lerpedFrame);

                // For Linear and Smooth, t becomes exactly 1 once the timer passes the transition
                // time, because of the clamp above.
                if(t == 1.0f)
                {
                    m_state = CameraState.None;
                    m_startFrame = m_endFrame;

                    if(TransitionFinished != null)
                    {
                        TransitionFinished(m_transition);
                    }
                }
            }
        }

        // Updated on every call so that each realtime delta covers only one step.
        m_lastTime = currentTime;
    }

    public void ForceUpdate()
    {
        // Runs the same step immediately, which also advances a running transition by another time
        // step.
        LateUpdate();
    }

    /// <summary>
    /// Updates the camera transform.
    /// </summary>
    /// <param name="frame">Frame.</param>
    private void UpdateCamera(CameraFrame frame)
    {
        // camera is the Camera component on this GameObject.
        if(camera != null && frame != null)
        {
            camera.fov = frame.FOV;

            // A frame's Rotation faces from the target toward the camera, so moving Radius along
            // its forward from Target gives the orbit position; e.g. Target (0,0,0), Radius 5 and
            // identity rotation put the camera at (0,0,5).
            var cameraPosition = frame.Target + (frame.Rotation * (Vector3.forward * frame.Radius));
            camera.transform.position = cameraPosition;

            //Look at and fix rotation
            camera.transform.LookAt(frame.Target, frame.Rotation * Vector3.up);

            //Offset the position after the rotation
            cameraPosition += frame.Rotation * -frame.Offset;
            // The offset is added after LookAt, so it slides the camera in the frame's rotated
            // space without changing where it faces.
            camera.transform.position = cameraPosition;

            //Apply the camera constraints after positional changes
            if(m_constraints != null)
            {
                // Constraints run last, in array order, and may override the placement above.
                foreach(CameraConstraint constraint in m_constraints)
                {
                    constraint.Apply(camera, frame.Target);
                }
            }
        }
    }
}
