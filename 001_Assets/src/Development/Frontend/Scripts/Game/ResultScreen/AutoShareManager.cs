/// <summary>
/// Shares without being asked: once the result screen has shown its stars, the first run that wins a challenge all
/// three stars opens the share popup by itself.
/// </summary>
public static class AutoShareManager
{
    public static void TriggerAutoShare()
    {
        if (RaceContext.StarsThisRun == 3 && RaceContext.InitialStars < 3)
        {
            MonoSingleton<Elvevik.Social.SocialManager>.Instance.Share("ID_END_OF_CHALLENGE", null, new SocialShareEvent
            {
                Source = "Auto Share Popup",
                CurrentApplicationState = ApplicationEventsListener.CurrentSessionState
            });
        }
    }
}
