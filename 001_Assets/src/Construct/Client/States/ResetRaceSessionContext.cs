/// <summary>
/// Resets the race session context and stamps its start time in UTC on entry, then exits through
/// exit 0.
/// </summary>
public class ResetRaceSessionContext : HSMStateBehaviour
{
    public ResetRaceSessionContext()
    {
    }

    private void StateEnter()
    {
        RaceSessionContext.Reset();
        RaceSessionContext.RaceSessionStartTime = System.DateTime.UtcNow;
        StateRequestExit(0);
    }
}
