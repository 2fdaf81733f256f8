// Stand-in for Unity's LightProbes and LightmapSettings: nothing is lit; the probes set are kept.
namespace UnityEngine
{
    public sealed class LightProbes : Object
    {
    }

    public static class LightmapSettings
    {
        public static LightProbes lightProbes { get; set; }
    }
}
