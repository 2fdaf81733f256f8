// Stand-in for Fabric's InitialiseParameter (Tazman Audio): one value an event starts with.
namespace Fabric
{
    public class InitialiseParameter<T>
    {
        public T Value;
    }
}
