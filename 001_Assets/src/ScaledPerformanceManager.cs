/*
 * Chooses a performance target at Awake and publishes the matching settings asset through static
 * properties. The target is the editor override when running in the editor and Standard otherwise.
 * The settings come from the first serialized mapping for that target, or from a default instance
 * when no mapping matches. When those settings ask for reduced physics, Awake also lowers the
 * physics limits. Other components read CurrentSettings and CurrentTarget, so this Awake has to
 * run before they do.
 */
using UnityEngine;

public class ScaledPerformanceManager : MonoBehaviour
{
    [System.Serializable]
    private class ScaledTargetMapping
    {
        public ScaledPerformanceTarget Target;
        public ScaledPerformanceSettings Settings;
    }

    [SerializeField] private ScaledTargetMapping[] m_targetMappings;

    [SerializeField] private int m_lowSpecPhysicsSolverIterations = 3;
    [SerializeField] private float m_lowSpecMaxPhysicsTimePerFrame = 0.04f;

    [SerializeField] private ScaledPerformanceTarget m_editorPerformanceOverride;

    /// <summary>
    /// Static state shared by every reader; the last Awake to run wins.
    /// </summary>
    private static ScaledPerformanceSettings s_currentSettings  = null;
    private static ScaledPerformanceTarget s_currentTarget      = ScaledPerformanceTarget.Standard;

    public static ScaledPerformanceSettings CurrentSettings
    {
        get
        {
            // Accessing the settings before any manager has run asserts and falls back to a
            // default instance, which later gets replaced when Awake runs.
            if (s_currentSettings == null)
            {
                DebugUtils.Assert("Scaled perf settings accessed before scaled perf manager created. This may cause something to not be using the correct settings!");
                s_currentSettings = ScriptableObject.CreateInstance<ScaledPerformanceSettings>();
            }

            return s_currentSettings;
        }
        private set { s_currentSettings = value; }
    }

    public static ScaledPerformanceTarget CurrentTarget
    {
        get { return s_currentTarget; }
        private set { s_currentTarget = value; }
    }

    private void Awake()
    {
        // Asserts when a second manager runs Awake; it still overwrites the target and settings.
        DebugUtils.Assert(s_currentSettings == null, "Current Performance settings have already been defined. This instance will overwrite them!");
		
		s_currentTarget = GetPerformanceTarget();
        
        // Array.Find returns the first mapping for the target, so for duplicate entries only the
        // earliest counts.
        ScaledTargetMapping mapping = System.Array.Find
        (
            m_targetMappings, 
            (ScaledTargetMapping tm) => { return tm.Target == s_currentTarget; }
        );
        // With no match, a fresh settings asset uses its field defaults.
        CurrentSettings = mapping != null ? 
            mapping.Settings : 
            ScriptableObject.CreateInstance<ScaledPerformanceSettings>();

        SetPhysicsBehaviourFromSettings(CurrentSettings);
    }
	
	private ScaledPerformanceTarget GetPerformanceTarget()
	{
		// The override applies only in the macOS and Windows editors; every player build gets
		// Standard.
		if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
		{
			return m_editorPerformanceOverride;
		}
		
		return ScaledPerformanceTarget.Standard;
	}
	
    private void SetPhysicsBehaviourFromSettings(ScaledPerformanceSettings currentSettings)
    {
        // With reduced physics off, the current physics values are left unchanged.
        if (currentSettings.EnableReducedPhysics)
        {
            Time.maximumDeltaTime   = m_lowSpecMaxPhysicsTimePerFrame;
            Physics.solverIterationCount = m_lowSpecPhysicsSolverIterations;
        }
    }
}
