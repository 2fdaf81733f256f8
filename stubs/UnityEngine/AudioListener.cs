// Stand-in for Unity's AudioListener: the component and the global volume; it hears nothing.
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        private static float s_volume = 1f;

        public static float volume
        {
            get { return s_volume; }
            set { s_volume = value; }
        }
    }
}
