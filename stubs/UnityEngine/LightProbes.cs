// Stand-in for Unity's LightProbes, LightProbeGroup, LightmapData and LightmapSettings: nothing is lit; the probes and lightmaps set are kept.
namespace UnityEngine
{
    public sealed class LightProbes : Object
    {
    }

    public class LightProbeGroup : Component
    {
    }

    public sealed class LightmapData
    {
    }

    public static class LightmapSettings
    {
        public static LightProbes lightProbes { get; set; }

        public static LightmapData[] lightmaps { get; set; }
    }
}
