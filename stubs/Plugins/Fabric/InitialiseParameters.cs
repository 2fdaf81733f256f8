// Stand-in for Fabric's InitialiseParameters (Tazman Audio): the values an event starts playing with.
namespace Fabric
{
    public class InitialiseParameters
    {
        public InitialiseParameter<float> _volume;
    }
}
