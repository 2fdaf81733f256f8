// Stand-in for NGUI's UILabel: keeps its text and effect style.
public class UILabel : UIWidget
{
    public enum Effect
    {
        None,
        Shadow,
        Outline,
    }

    public string text = string.Empty;
    public Effect effectStyle;
}
