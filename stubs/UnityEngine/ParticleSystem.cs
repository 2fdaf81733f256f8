// Stand-in for Unity's ParticleSystem: keeps its emission switches; no particles are simulated.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool enableEmission { get; set; } = true;

        public bool loop { get; set; } = true;
        public float emissionRate { get; set; } = 10f;

        // No particles are simulated: none is ever counted, and a system is alive only while it emits.
        public int particleCount
        {
            get { return 0; }
        }

        public bool IsAlive(bool withChildren)
        {
            return enableEmission;
        }
    }
}
