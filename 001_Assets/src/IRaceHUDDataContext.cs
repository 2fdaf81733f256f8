/// <summary>
/// The race HUD as the race flow states see it through their data provider: shown or hidden.
/// </summary>
public interface IRaceHUDDataContext
{
    bool IsShowing { get; }

    void Show();

    void Hide();
}
