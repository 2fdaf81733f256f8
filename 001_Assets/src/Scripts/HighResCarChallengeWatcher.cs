/*
 * Runs a team change on a challenge screen. When ChallengeContext reports a new team, it locks the
 * shared carousel flag and waits m_initialTimeout. It then hands the current team to the sibling
 * HighResCarSpawn, and unlocks only once the spawner reports completion and m_locktimeout has also
 * run out. Both timers start together at the change, so with 0.5 and 1.5 the spawn starts about
 * 0.5 s in and the unlock comes no earlier than 1.5 s in.
 */
using UnityEngine;

[RequireComponent(typeof(HighResCarSpawn))]
public class HighResCarChallengeWatcher : MonoBehaviour
{
    private enum TeamChangeState
    {
        Idle,
        InitiateSpawn,
        WaitForSpawnCompletion
    }

    public static System.Action<bool> OnCarouseleLockStateChange;
    public static System.Action<LicensedTeamAsset> OnTeamReadyToChange;

    // Design stuff
    [SerializeField]
    private float m_locktimeout = 1.5f;

    [SerializeField]
    private float m_initialTimeout = 0.5f;

    // Local
    private HighResCarSpawn m_spawner;
    private LicensedTeamAsset m_currentTeam;
    private float m_initialTimeCurrent;
    private float m_currentTimeout;
    private bool m_teamChanged;
    private TeamChangeState m_internalState;
    private static bool m_lockCarouselle;

    /// <summary>
    /// Static, so every listener shares one lock; the event fires only when the value actually
    /// changes.
    /// </summary>
    public static bool LockCarouselle
    {
        get { return m_lockCarouselle; }
        set
        {
            if (m_lockCarouselle != value)
            {
                m_lockCarouselle = value;
                if (OnCarouseleLockStateChange != null)
                {
                    OnCarouseleLockStateChange(m_lockCarouselle);
                }
            }
        }
    }

	private void Start()
	{
        m_currentTeam = ChallengeContext.CurrentTeam;
		m_internalState = TeamChangeState.Idle;
	}

	private void OnEnable()
	{
		ChallengeContext.OnTeamChange += OnTeamChanged;
        m_spawner = GetComponent<HighResCarSpawn>();
        m_spawner.SpawnCompleted += SpawnProcessDone;
	}

	private void OnDisable()
	{
		ChallengeContext.OnTeamChange -= OnTeamChanged;
        m_spawner.SpawnCompleted -= SpawnProcessDone;
	}

	private void OnTeamChanged(LicensedTeamAsset newTeam)
	{
        DebugUtils.Assert(m_internalState == TeamChangeState.Idle, "HighResCarChallengeWatcher team changed when in wrong state");
        // A change that arrives while a sequence is running is dropped, and the assert reports it.
        if ((m_currentTeam != newTeam) && (m_internalState == TeamChangeState.Idle))
        {
            LockCarouselle = true;
            m_currentTimeout = m_locktimeout;
            m_initialTimeCurrent = m_initialTimeout;
            m_internalState = TeamChangeState.InitiateSpawn;
        }
	}

    private void Update()
    {
        switch (m_internalState)
        {  
        case TeamChangeState.Idle:
            break;
        case TeamChangeState.InitiateSpawn:
            if (m_initialTimeCurrent <= 0.0f)
            {
                // The team is read again here rather than taken from the event, so whatever is
                // current after the delay is spawned.
                m_currentTeam = ChallengeContext.CurrentTeam;                    
                if (OnTeamReadyToChange != null)
                {
                    OnTeamReadyToChange(m_currentTeam);
                }
                // Cleared before Team is assigned. When the team is unchanged, the spawner's
                // coroutine finishes inside the setter, and a reset after the assignment would
                // lose that signal and leave the state waiting.
                m_teamChanged = false;
                m_spawner.Team = m_currentTeam;
                m_internalState = TeamChangeState.WaitForSpawnCompletion;
            }
            break;
        case TeamChangeState.WaitForSpawnCompletion:
            if (m_teamChanged && (m_currentTimeout <= 0.0f))
            {
                LockCarouselle = false;
                m_internalState = TeamChangeState.Idle;
            }
            break;
        }

        // The timers count down after the switch and stop once below zero, so they end slightly
        // negative and stay there until OnTeamChanged sets them again.
        if (m_currentTimeout >= 0.0f)
        {
            m_currentTimeout -= Time.deltaTime;
        }
        if (m_initialTimeCurrent >= 0.0f)
        {
            m_initialTimeCurrent -= Time.deltaTime;
        }        
    }

    private void SpawnProcessDone()
    {
        m_teamChanged = true;
    }
}
