// Stand-in for Unity's Light: nothing is lit; it is a component whose transform gives the light's direction.
namespace UnityEngine
{
    public class Light : Behaviour
    {
    }
}
