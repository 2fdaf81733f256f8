/*
 * Event with the UserJoined code that carries the joining user's name as a required string under
 * code 150.
 */
using Master.Operations;

namespace MF1ServerOperations
{
    public class RaceUserJoinedEvent : GamePackageEx
    {
        public RaceUserJoinedEvent()
            : base(GameEventCode.UserJoined, true, true, true)
        {
        }

        [EventParameter(Code = 150, IsOptional = false)]
        public string Username { get; set; }
    }
}
