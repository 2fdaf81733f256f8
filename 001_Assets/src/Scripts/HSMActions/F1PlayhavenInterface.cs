// F1PlayhavenInterface - the game's PlayHaven placements, each launched by name
public static class F1PlayhavenInterface
{
    public enum F1Placement
    {
        Invalid,
        SessionStart,
        OptionsMenu,
        CollectionMenu
    }

    public static void LaunchPlacement(F1Placement placement)
    {
        PlayHavenManager.ContentRequest(placement.ToString());
    }
}
