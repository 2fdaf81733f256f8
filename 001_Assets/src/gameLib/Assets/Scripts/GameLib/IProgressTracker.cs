/// <summary>
/// Progress along the track, 0..1 of a lap.
/// </summary>
public interface IProgressTracker
{
    bool IsProgressValid { get; }

    float GetNormalizedProgress();
}
