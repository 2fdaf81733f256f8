// Stand-in for NGUI's UISprite: keeps the name of the atlas sprite it shows and how much of it is filled.
public class UISprite : UIWidget
{
    public string spriteName = string.Empty;
    public float fillAmount = 1f;
}
