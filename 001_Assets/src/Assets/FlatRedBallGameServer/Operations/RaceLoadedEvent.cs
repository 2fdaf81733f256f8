namespace MF1ServerOperations
{
    using Master.Operations;
    using MF1ServerOperations;
    using MF1ServerOperations.GameOperations;
    using MF1ServerOperations.Support;
    using Network;
    using Network.Operations;
    using Network.Sataserver;
    using UnityEngine;

    public class RaceLoadedEvent : GamePackageEx
    {
        public RaceLoadedEvent() : base(Master.Operations.GameEventCode.RaceLoaded, true, true, true) { }
    }
}
