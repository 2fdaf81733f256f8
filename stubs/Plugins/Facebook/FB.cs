// Stand-in for the Facebook SDK's FB: whether the local player is logged in (set by the RGFacebook stand-in).
public static class FB
{
    public static bool IsLoggedIn { get; internal set; }
}
