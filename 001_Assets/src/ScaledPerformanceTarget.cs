// The device tiers that ScaledPerformanceManager maps to their ScaledPerformanceSettings.
public enum ScaledPerformanceTarget
{
    Standard,
    LowSpec
}
