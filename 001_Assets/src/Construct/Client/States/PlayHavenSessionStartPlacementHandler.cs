/// <summary>
/// Launches the session-start placement whenever the application resumes from pause while this
/// state's object is active in the hierarchy.
/// </summary>
public class PlayHavenSessionStartPlacementHandler : HSMStateBehaviour
{
    public PlayHavenSessionStartPlacementHandler()
    {
    }

    private void OnApplicationPause(bool paused)
    {
        if(!paused && gameObject.activeInHierarchy)
        {
            F1PlayhavenInterface.LaunchPlacement(F1PlayhavenInterface.F1Placement.SessionStart);
        }
    }
}
