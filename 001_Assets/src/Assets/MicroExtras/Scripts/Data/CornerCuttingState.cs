/// <summary>
/// The corner-cutting infringements found in one check, most severe last.
/// </summary>
[System.Flags]
public enum CornerCuttingState
{
    None = 0,
    CuttingWarning = 1 << 0,
    CuttingSurface = 1 << 1,
    CuttingWarp = 1 << 2,
}
