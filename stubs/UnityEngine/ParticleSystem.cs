// Stand-in for Unity's ParticleSystem: keeps its emission switches; no particles are simulated.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool enableEmission { get; set; } = true;

        public bool loop { get; set; } = true;
        public float emissionRate { get; set; } = 10f;

        // No particles are simulated, so none is ever alive.
        public int particleCount
        {
            get { return 0; }
        }

        public bool IsAlive(bool withChildren)
        {
            return false;
        }
    }
}
