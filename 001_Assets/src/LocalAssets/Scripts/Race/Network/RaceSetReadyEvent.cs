using Master.Operations;

namespace MF1ServerOperations
{
    /// <summary>
    /// We are satisfied with initial race setup for this actor.
    /// </summary>
    public class RaceSetReadyEvent : GamePackageEx
    {
        /// <summary>
        /// Carries no parameters; the event code alone signals readiness.
        /// </summary>
        public RaceSetReadyEvent()
            : base(GameEventCode.SetReady, true, true, true)
        {
        }
    }
}
