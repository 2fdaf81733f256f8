// Stand-in for Unity's Collision: colliders never collide in the stand-in, so OnCollisionEnter is never sent; the type
// keeps what a collision would carry.
namespace UnityEngine
{
    public class Collision
    {
        public GameObject gameObject;
        public Vector3 relativeVelocity;
        public Collider collider;
    }
}
