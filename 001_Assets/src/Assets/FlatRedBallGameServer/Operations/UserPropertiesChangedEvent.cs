/*
 * Event whose three properties are converted by the base class's reflection, using event parameter
 * codes 251, 253 and 104.
 */
namespace MF1ServerOperations
{
    using System.Collections;
    using Master.Operations;
    using MF1ServerOperations;
    using MF1ServerOperations.GameOperations;
    public class UserPropertiesChangedEvent : GamePackageEx
    {
        /// <summary>
        /// The three-argument base constructor leaves IsReliable false and Channel at 0.
        /// </summary>
        public UserPropertiesChangedEvent() : base(Master.Operations.GameEventCode.UserPropertiesUpdate, true, true) { }

        [EventParameterAttribute(Code = 251 /* User Properties */)]
        public Hashtable Properties { get; set; }

        [EventParameterAttribute(Code = 253 /* Target ActorNumber */)]
        public int TargetActorNumber { get; set; }

        [EventParameterAttribute(Code = 104)]
        public Hashtable RaceStateUserProperties { get; set; }
    }
}
