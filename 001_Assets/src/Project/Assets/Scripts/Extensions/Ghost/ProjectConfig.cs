/// <summary>
/// Where the ghost viewer's project keeps its data: the overlays of each track scene under Resources/Overlays.
/// </summary>
public static class ProjectConfig
{
    public const string OverlaysPath = "GhostViewer";
}
