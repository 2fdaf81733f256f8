using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The scenes of the game as the player knows them: scene 0 holds EmptyScene, "01-CoreObjects" the core objects;
/// the ghost viewer (a second program) opens "GhostViewer", which loads "GhostViewerFramework"; "Splash" is the scene of the
/// boot's splash state.
/// </summary>
public static class Scenes
{
    public const string First = "00-EmptyScene";
    public const string CoreObjects = "01-CoreObjects";
    public const string GhostViewer = "GhostViewer";
    public const string Splash = "Splash";

    public static void Register()
    {
        Host.RegisterScene(First, () => new GameObject("EmptyScene", typeof(EmptyScene)));
        foreach (string scene in new[] { CoreObjects, GhostViewer, GhostViewer + "Framework", Splash })
        {
            Host.RegisterScene(scene, () => Host.BuildScene(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Scenes", scene + ".json"))));
        }
    }
}
