// Stand-in for Unity's Rigidbody: keeps the state that is set on it.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
    }
}
