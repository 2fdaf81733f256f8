/// <summary>
/// Dismisses the loading screen on entry and exits at once through exit 0.
/// </summary>
public class HideLoading : HSMUIStateBehaviour
{
    public HideLoading()
    {
    }

    public void StateEnter()
    {
        LoadingSystem.DismissLoadingScreen();

        StateRequestExit(0);
    }

    public void StateUpdate()
    {
    }
}
