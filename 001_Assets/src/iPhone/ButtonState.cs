/// <summary>
/// Whether a button that the back key can press is there and usable.
/// </summary>
public enum ButtonState
{
    NONE,
    ACTIVE,
    DEACTIVE
}
