/// <summary>
/// A car's ground speed in the 0..1 range of its top speed (engine audio reads it).
/// </summary>
public interface INormalisedGroundSpeedSource
{
    float ForwardSpeed { get; }

    bool EngineUnderLoad { get; }

    float AbsoluteSpeedInRange { get; }

    float GetSpeedMappedIntoRange(float absoluteSpeed);
}
