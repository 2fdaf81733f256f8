/// <summary>
/// What the application is doing, as the game flow sets it (for analytics).
/// </summary>
public static class ApplicationEventsListener
{
    public static string CurrentSessionState { get; set; }
}
