using UnityEngine;

/// <summary>
/// The scenes of the game as the player knows them: scene 0 holds EmptyScene, "01-CoreObjects" the core objects.
/// </summary>
public static class Scenes
{
    public const string First = "00-EmptyScene";
    public const string CoreObjects = "01-CoreObjects";

    public static void Register()
    {
        Host.RegisterScene(First, () => new GameObject("EmptyScene", typeof(EmptyScene)));
        Host.RegisterScene(CoreObjects, BuildCoreObjects);
    }

    private static void BuildCoreObjects()
    {
        new GameObject("ApplicationStartupLogic", typeof(ApplicationStartupLogic));
        new GameObject("Console", typeof(ConsoleScript));
        new GameObject("AssertPopupManager", typeof(AssertPopupManager));
        new GameObject("FlurryLogger", typeof(FlurryLogger));
        new GameObject("ApplicationEventsListener", typeof(ApplicationEventsListener));
    }
}
