// Stand-in for Prime31's GPGToastPlacement: where achievement toasts show.
public enum GPGToastPlacement
{
    Top
}
