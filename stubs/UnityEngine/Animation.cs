// Stand-in for Unity's legacy Animation component: no clips are played here.
namespace UnityEngine
{
    public class Animation : Behaviour
    {
        // Stops every playing clip: none plays here.
        public void Stop()
        {
        }
    }
}
