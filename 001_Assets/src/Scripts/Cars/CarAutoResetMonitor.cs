/*
 * Watches the local car during a race and, when it stays off tarmac or nearly still for too long,
 * fades the camera to black and moves the car back to the last lap progress at which it was on
 * tarmac. It then fades back in and waits out a short hold before monitoring again. Control runs
 * Racing, FadeDown, Reset, FadeUp, ControlDisabled and back to Racing, and both fade states drop
 * straight back to Racing if the race stops racing. The states share the owner's serialized
 * timings and m_mostRecentOnTrackProgress, which Racing writes and Reset reads. Leaving Racing
 * turns the control override off, and entering Racing clears it again.
 */
using UnityEngine;

[RequireComponent(typeof(LocalCarPositionSetter))]
[RequireComponent(typeof(CarLap))]
[RequireComponent(typeof(CarPhysicsNew))]
public class CarAutoResetMonitor : StateMachine<CarAutoResetMonitor>
{
    // Variables
    private CarPhysicsNew		m_carPhysics;
    private CarControl          m_carControls;
    private LocalCarPositionSetter        m_carPositionSetter;
    private CarLap              m_carLap;
    private CameraFade          m_carCameraFade;
    private GhostRaceLogic      m_ghostRaceLogic;
    /// <summary>
    /// Seconds of unbroken off-tarmac time before a reset; the counter restarts on any frame with
    /// tarmac contact.
    /// </summary>
    [SerializeField] private float                m_timeToResetOffTrack = 5.0f;
    [SerializeField] private float                m_timeToResetNotMoving = 3.0f;
    /// <summary>
    /// Used both as the camera fade duration and as the time FadeDown and FadeUp wait before moving
    /// on.
    /// </summary>
    [SerializeField] private float                m_fadeTime = 0.25f;
    /// <summary>
    /// Seconds spent in State_ControlDisabled after fading back in; controls stay overridden off
    /// during it, because Racing.Exit disabled them and only Racing.Enter clears that.
    /// </summary>
    [SerializeField] private float                m_timeToDisableControls = 2.0f;
    /// <summary>
    /// Compared against CarPhysicsNew.Speed; anything strictly below counts as still.
    /// </summary>
    [SerializeField] private float                m_notMovingSpeed = 0.25f;

    /// <summary>
    /// Normalized lap progress last sampled while the car touched tarmac; State_Reset moves the car
    /// to this point.
    /// </summary>
    private float				                m_mostRecentOnTrackProgress = 0.0f;


	/// <summary>
	/// Initialize all data.
	/// </summary>
	private void Start()
	{
		// get references
		m_carPhysics = GetComponent<CarPhysicsNew>();
		m_carPositionSetter = GetComponent<LocalCarPositionSetter>();
        m_carLap = GetComponent<CarLap>();
        m_carControls = GetComponent<CarControl>();
        // Needs a CarCamera carrying a CameraFade somewhere in the scene.
        CarCamera car = FindObjectOfType(typeof(CarCamera)) as CarCamera;
        m_carCameraFade = car.GetComponent<CameraFade>();
        m_ghostRaceLogic = FindObjectOfType(typeof(GhostRaceLogic)) as GhostRaceLogic;
        // Entering Racing first clears any control override and samples the starting progress.
        ChangeState(m_stateRacing);
	}

    class State_Racing : State<CarAutoResetMonitor>
    {
        // Variables
        private float		m_offTrackTime = 0.0f;
        private float       m_notMovingTime = 0.0f;
        private bool        m_racing = true;

        public override void Enter()
        {
            // Clears the override that Exit set, so the player can drive again after a reset
            // cycle.
            Owner.m_carControls.ResetControlEnabledOverride();
            Owner.m_carControls.ForceArrowReset = false;
            m_racing = true;

            Reset();
        }

        public override void Exit()
        {
            Owner.m_carControls.SetControlEnabledOverride(false);
        }
        
        public override void Execute()
        {
            // Timers only advance during an active race while the local racer is not marked
            // Ignore; otherwise m_racing is cleared so the next racing frame starts fresh.
            if (GameSession.RaceState.State == Master.Operations.ERaceStates.Racing && !Owner.m_ghostRaceLogic.DataProvider.LocalRacer.Ignore)
            {
                // Coming back from a non-racing period drops stale timers and resamples progress,
                // so time spent paused can't trigger a reset.
                if (m_racing == false)
                {
                    Reset();
                    m_racing = true;
                }

                if (IsCarOffTrack())
                {
                    // check to see if the car is off the track
                    m_offTrackTime += Time.deltaTime;
                    // With the default of 5 s at 60 fps, about 300 consecutive off-tarmac frames
                    // start the fade.
                    if (m_offTrackTime >= Owner.m_timeToResetOffTrack)
                    {
                        m_offTrackTime = 0.0f;
                        Owner.ChangeState(Owner.m_stateFadeDown);
                    }
                }
                else
                {
                    m_offTrackTime = 0.0f;
                    // Progress is only recorded on tarmac, so a reset returns the car to the last
                    // point it was on the road.
                    Owner.m_mostRecentOnTrackProgress = Owner.m_carLap.GetNormalizedProgress();
                }

                if (IsCarStill())
                {
                    // check to see if the car has been stuck or not moving
                    m_notMovingTime += Time.deltaTime;
                    // With the default of 3 s, the car must stay below m_notMovingSpeed for 3 s in
                    // a row; one faster frame restarts the count.
                    if (m_notMovingTime >= Owner.m_timeToResetNotMoving)
                    {
                        m_notMovingTime = 0.0f;
                        Owner.ChangeState(Owner.m_stateFadeDown);
                    }
                }
                else
                {
                    m_notMovingTime = 0.0f;
                }
            }
            else
            {
                m_racing = false;
            }
        }

        void Reset()
        {
            m_offTrackTime = 0.0f;
            m_notMovingTime = 0.0f;
            Owner.m_mostRecentOnTrackProgress = Owner.m_carLap.GetNormalizedProgress();
        }

        /// <summary>
        /// One tarmac entry anywhere in CurrentSurfaceIds is enough to count as on track; an empty
        /// array counts as off track.
        /// </summary>
        bool IsCarOffTrack()
        {
            for (int i = 0; i < Owner.m_carPhysics.CurrentSurfaceIds.Length; i++)
            {
                if (Owner.m_carPhysics.CurrentSurfaceIds[i] == SurfaceType.SurfaceID.Tarmac_Surface)
                {
                    return false;
                }
            }

            return true;
        }

        bool IsCarStill()
        {
            return Owner.m_carPhysics.Speed < Owner.m_notMovingSpeed;
        }
    }
    State_Racing m_stateRacing = new State_Racing();

    class State_FadeDown : State<CarAutoResetMonitor>
    {
        float m_timeInFade;

        public override void Enter()
        {
            Owner.m_carCameraFade.FadeTo(1.0f, Color.black, Owner.m_fadeTime);
            m_timeInFade = 0.0f;
        }

        public override void Execute()
        {
            // If the race stops mid fade-out, the screen fades back in and monitoring resumes
            // without moving the car.
            if ( GameSession.RaceState.State == Master.Operations.ERaceStates.Racing )
            {
                if (m_timeInFade >= Owner.m_fadeTime)
                {
                    // The flag stays set through Reset, FadeUp and ControlDisabled until
                    // Racing.Enter clears it.
                    Owner.m_carControls.ForceArrowReset = true;
                    Owner.ChangeState(Owner.m_stateReset);
                }
                else
                {
                    m_timeInFade += Time.deltaTime;
                }

            }
            else
            {
                Owner.m_carCameraFade.FadeTo(0.0f, Color.black, Owner.m_fadeTime);
                Owner.ChangeState( Owner.m_stateRacing );
            }

        }

    }
    State_FadeDown m_stateFadeDown = new State_FadeDown();

    class State_FadeUp : State<CarAutoResetMonitor>
    {
        float m_timeInFade;
        
        public override void Enter()
        {
            Owner.m_carCameraFade.FadeTo(0.0f, Color.black, Owner.m_fadeTime);
            m_timeInFade = 0.0f;
        }
        
        public override void Execute()
        {
            if (GameSession.RaceState.State == Master.Operations.ERaceStates.Racing)
            {
                // After the fade-in, the car is held in ControlDisabled before the player gets
                // control back.
                if (m_timeInFade >= Owner.m_fadeTime)
                {
                    Owner.ChangeState(Owner.m_stateControlDisabled);
                }
                else
                {
                    m_timeInFade += Time.deltaTime;
                }

            }
            else
            {
                Owner.ChangeState(Owner.m_stateRacing);
            }
            
        }
    }
    State_FadeUp m_stateFadeUp = new State_FadeUp();
    
    class State_Reset : State<CarAutoResetMonitor>
    {
        public override void Enter()
        {
            // Enter does the whole move and then chains straight into FadeUp.
            Owner.m_carPositionSetter.MoveTo(Owner.m_mostRecentOnTrackProgress);
            Owner.ChangeState(Owner.m_stateFadeUp);
        }
    }
    State_Reset m_stateReset = new State_Reset();

    class State_ControlDisabled : State<CarAutoResetMonitor>
    {

        float m_timeInState;

        public override void Enter()
        {
            m_timeInState = 0.0f;
        }

        public override void Execute()
        {
            // Unlike the fade states, this state does not check the race state and always waits
            // the full m_timeToDisableControls.
            if (m_timeInState >= Owner.m_timeToDisableControls)
            {
                Owner.ChangeState(Owner.m_stateRacing);
            }
            else
            {
                m_timeInState += Time.deltaTime;
            }
        }

    }
    State_ControlDisabled m_stateControlDisabled = new State_ControlDisabled();
}
