/*
 * Drives the engine sound during the countdown before a multiplayer race start. Update works out
 * the milliseconds left from the scheduled start and the network timestamp. UpdateState maps that
 * to Idle, IdleToReady or Go, and ChangeState starts the clips for a new state. UpdateAudio then
 * crossfades from the idle loop to the ready loop and fades the ready loop out after Go. When that
 * fade ends, the component disables itself and switches the ambience player to its in-race bank.
 */
using UnityEngine;

public class Legacy_RaceStartEngineHandler : MonoBehaviour
{
    /// <summary>
    /// Countdown window in milliseconds; the countdown also defaults to this value, which counts as
    /// out of range.
    /// </summary>
    private const int c_raceStartTime = 5000;

    public enum RaceStartState
    {
        Idle = 0,
        IdleToReady,
        Go,
        NumStates,
    }

    public RaceStartState CurrentState
    {
        get { return m_currentState; }
        set { ChangeState(value); }
    }

    [SerializeField]
    private AudioClip m_idle;
    [SerializeField]
    private AudioClip m_idleToReady;
    [SerializeField]
    private AudioClip m_ready;
    [SerializeField]
    private AudioClip m_go;
    [SerializeField]
    private float m_idleToReadyTime = 4.0f;
    [SerializeField]
    private float m_readyToGoTime = 0.2f;
    [SerializeField]
    private AudioGroup m_relatedGroup = default(AudioGroup);

    /// <summary>
    /// Starts at NumStates so the first ChangeState call always differs and plays its clips.
    /// </summary>
    RaceStartState m_currentState = RaceStartState.NumStates;
    Legacy_AmbiencePlayer m_ambiencePlayer = null;
    bool m_enabled = false;

    [SerializeField]
    private AudioSource m_firstAudioSource = null;
    [SerializeField]
    private AudioSource m_secondAudioSource = null;
    [SerializeField]
    private AudioSource m_oneShotAudioSource = null;
    
    private float m_firstAudioSourceVolume = 1.0f;
    private float m_secondAudioSourceVolume = 1.0f;

    public bool m_enabledFromEditor = false;
    public int m_startTime = 0;
    public bool m_editorHandlingStates = false;

    /// <summary>
    /// Found once and shared by all instances; without a mixer, the group scaling is 1.
    /// </summary>
    private static AudioMixer s_mixer = null;

    #region Methods

    public void Start()
    {
        if (GameSession.IsValid)
        {
            // Time trials and single-player races leave this false, so they skip the countdown
            // sounds.
            m_enabled = GameSession.RaceState.RaceStateType != Master.Operations.RaceStateType.LicensedTimeTrial &&
                        GameSession.RaceState.RaceStateType != Master.Operations.RaceStateType.CustomTimeTrial &&
                        GameSession.RaceState.RaceStateType != Master.Operations.RaceStateType.SingleplayerRace;
        }

        if (s_mixer == null)
        {
            s_mixer = FindObjectOfType(typeof(AudioMixer)) as AudioMixer;
        }

        m_ambiencePlayer = FindObjectOfType(typeof(Legacy_AmbiencePlayer)) as Legacy_AmbiencePlayer;
    }

    public void Update()
    {
        int startTimeCountdown = c_raceStartTime;
        
        if (GameSession.IsValid)
        {
            if (GameSession.RaceState.State == Master.Operations.ERaceStates.ReadyToStart || GameSession.RaceState.State == Master.Operations.ERaceStates.Racing)
            {
                // Computed only in the ReadyToStart and Racing states; it goes negative once the
                // start time has passed.
                startTimeCountdown = GameSession.RaceState.ScheduledRaceStartTime - GameSession.NetworkHandler.Timestamp;
            }
        }

        bool startTimeCountdownInRange = startTimeCountdown < c_raceStartTime && startTimeCountdown > 0;
        
        // The editor flags force state handling regardless of timing.
        if ((m_enabled && startTimeCountdownInRange) || m_enabledFromEditor || m_editorHandlingStates)
        {
            UpdateState(startTimeCountdown);
        }
        else if (!startTimeCountdownInRange && (!m_enabled || startTimeCountdown <= 0))
        {
            ChangeState(RaceStartState.Go);
        }

        UpdateAudio();
    }

    void UpdateState(int startTimeCountdown)
    {
        // When the editor handles states, the state is left as set from outside.
        if (!m_editorHandlingStates)
        {
            int idleToReadyTime = (int)(m_idleToReadyTime * 1000);
            int readyToGoTime = (int)(m_readyToGoTime * 1000);

            // With the defaults of 4.0 s and 0.2 s: 4500 ms left gives Idle, 3000 ms gives
            // IdleToReady and 150 ms gives Go.
            if (startTimeCountdown < readyToGoTime)
            {
                ChangeState(RaceStartState.Go);
            }
            else if (startTimeCountdown < idleToReadyTime)
            {
                ChangeState(RaceStartState.IdleToReady);
            }
            else
            {
                ChangeState(RaceStartState.Idle);
            }
        }
    }

    void UpdateAudio()
    {
        // Clamping first keeps the stored volumes between 0 and 1, so the per-frame steps below
        // never push them past either end.
        m_firstAudioSourceVolume = Mathf.Clamp01(m_firstAudioSourceVolume);
        m_secondAudioSourceVolume = Mathf.Clamp01(m_secondAudioSourceVolume);

        switch (m_currentState)
        {
            case RaceStartState.IdleToReady:
                {
                    // Volume moves by deltaTime, so a full crossfade takes about one second
                    // regardless of frame rate.
                    m_firstAudioSourceVolume -= Time.deltaTime;
                    m_secondAudioSourceVolume += Time.deltaTime;

                    SetSourceVolume(m_firstAudioSource, m_firstAudioSourceVolume);
                    SetSourceVolume(m_secondAudioSource, m_secondAudioSourceVolume);
                }
                break;
            case RaceStartState.Go:
                {
                    if (m_firstAudioSource.isPlaying)
                    {
                        m_firstAudioSource.Stop();
                    }

                    m_secondAudioSourceVolume -= Time.deltaTime;

                    SetSourceVolume(m_secondAudioSource, m_secondAudioSourceVolume);
                }
                break;
        }

        // Runs in any state, so the shutdown happens as soon as the ready loop has faded out.
        if (m_secondAudioSourceVolume <= 0 && m_secondAudioSource.isPlaying)
        {
            m_secondAudioSource.Stop();
            enabled = false;

            if (m_ambiencePlayer != null)
            {
                m_ambiencePlayer.ChangeBank(Legacy_AmbiencePlayer.AmbienceBankType.InRace);
                m_ambiencePlayer.IsPlaying = true;
            }
        }
    }

    public void ChangeState(RaceStartState newState)
    {   
        if(m_currentState != newState)
        {
            m_currentState = newState;
            
            switch (newState)
            {
                case RaceStartState.Idle:
                    {
                        m_firstAudioSource.clip = m_idle;
                        m_firstAudioSource.loop = true;
                        m_firstAudioSourceVolume = 1.0f;
                        m_firstAudioSource.Play();

                        SetSourceVolume(m_firstAudioSource, m_firstAudioSourceVolume);
                    }
                    break;
                case RaceStartState.IdleToReady:
                    {
                        SetSourceVolume(m_oneShotAudioSource, 1.0f);
                        m_oneShotAudioSource.PlayOneShot(m_idleToReady);

                        m_secondAudioSource.clip = m_ready;
                        m_secondAudioSource.loop = true;
                        // Starts silent, and UpdateAudio fades it in.
                        m_secondAudioSourceVolume = 0.0f;
                        
                        SetSourceVolume(m_secondAudioSource, m_secondAudioSourceVolume);

                        m_secondAudioSource.Play();
                    }
                    break;
                case RaceStartState.Go:
                    {
                        SetSourceVolume(m_oneShotAudioSource, 1.0f);
                        m_oneShotAudioSource.PlayOneShot(m_go);
                    }
                    break;
            }
        }
    }

    void SetSourceVolume(AudioSource source, float volume)
    {
        // Final volume is the clamped value times the mixer group volume.
        float clampedVolume = Mathf.Clamp01(volume);

        source.volume = clampedVolume * (s_mixer != null ? s_mixer.GetGroupVolume(m_relatedGroup) : 1.0f);
    }
    #endregion
}
