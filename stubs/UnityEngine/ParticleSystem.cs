// Stand-in for Unity's ParticleSystem: keeps its emission switches; no particles are simulated.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool enableEmission { get; set; } = true;

        public bool loop { get; set; } = true;
    }
}
