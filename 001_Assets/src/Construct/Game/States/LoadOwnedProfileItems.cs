/// <summary>
/// Refreshes item ownership in the user profile on entry, then exits.
/// </summary>
public class LoadOwnedProfileItems : HSMStateBehaviour
{
    public LoadOwnedProfileItems()
    {
    }

    private void StateEnter()
    {
        UserProfile.UpdateItemsOwnership();
        StateRequestExit(0);
    }
}
