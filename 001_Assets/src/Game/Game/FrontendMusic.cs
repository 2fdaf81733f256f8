/// <summary>
/// Logic to handle playing music on the frontend
/// </summary>
public class FrontendMusic : HSMStateBehaviour
{
    public FrontendMusic()
    {
    }

    private void StateEnter()
    {
        // Plays while the state is active; exit stops it on the same object.
        AudioManager.PlaySound("FE_Music", gameObject);
    }

    private bool StateExit()
    {
        AudioManager.StopSound("FE_Music", gameObject);
        return true;
    }
}
