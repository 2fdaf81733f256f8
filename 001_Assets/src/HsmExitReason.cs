/// <summary>
/// Exit points that HSM state behaviours leave their state by.
/// </summary>
public static class HsmExitReason
{
    public const int Normal = 0;
}
