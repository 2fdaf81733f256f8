// Stand-in for Fabric's GetDynamicMixer (Tazman Audio): finds the dynamic mixer.
namespace Fabric
{
    public static class GetDynamicMixer
    {
        public static DynamicMixer Instance()
        {
            return DynamicMixer.s_instance;
        }
    }
}
