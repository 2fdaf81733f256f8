/// <summary>
/// What car audio reads of a car's engine: rpm, gear, acceleration and speed.
/// </summary>
public interface ICarMetrics
{
    float RPM { get; }

    int Gear { get; }

    float Acceleration { get; }

    float Speed { get; }
}
