// Stand-in for Prime31's GPGPlayerInfo: the signed-in player.
public class GPGPlayerInfo
{
    public string name;
}
