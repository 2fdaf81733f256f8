// Stand-in for Fabric's FabricManager (Tazman Audio): the component whose presence means the audio system is up.
using UnityEngine;

namespace Fabric
{
    public class FabricManager : MonoBehaviour
    {
        private static FabricManager s_instance;

        public static FabricManager Instance
        {
            get { return s_instance; }
        }

        private void Awake()
        {
            s_instance = this;
        }
    }
}
