/// <summary>
/// Sets the current session state from the State static value, using an empty string when the value
/// is missing, then exits.
/// </summary>
public class SetApplicationState : HSMStateBehaviour
{
    private const string c_stateToSetKey = "State";

    public SetApplicationState()
    {
    }

    private void StateEnter()
    {
        ApplicationEventsListener.CurrentSessionState = GetStaticState(c_stateToSetKey) ?? string.Empty;
        StateRequestExit(0);
    }
}
