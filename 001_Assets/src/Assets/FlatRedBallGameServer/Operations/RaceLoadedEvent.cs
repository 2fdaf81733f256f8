/*
 * A reliable event with no parameters of its own, converted through the base class's reflection
 * over inherited properties.
 */
namespace MF1ServerOperations
{
    using Master.Operations;
    using MF1ServerOperations;
    using MF1ServerOperations.GameOperations;
    using UnityEngine;

    public class RaceLoadedEvent : GamePackageEx
    {
        public RaceLoadedEvent() : base(Master.Operations.GameEventCode.RaceLoaded, true, true, true) { }
    }
}
