// Stand-in for Fabric's EventAction (Tazman Audio): what a posted event does.
namespace Fabric
{
    public enum EventAction
    {
        PlaySound,
        StopSound,
        SetVolume,
    }
}
