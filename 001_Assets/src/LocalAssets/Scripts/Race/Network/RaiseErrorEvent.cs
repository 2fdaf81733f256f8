/*
 * Error report event pairing a required ErrorTypes value under code 150 with a required debug
 * string under code 151. The enum members have explicit numbers in two separate ranges.
 */
using Master.Operations;

namespace MF1ServerOperations
{
    public class RaiseErrorEvent : GamePackageEx
    {
        public enum ErrorTypes
        {
            WriteLeaderboardEntryFailed = 8192,
            GetOrCreateLeaderboardFailed = 8193,
            BlobServiceWriteFailed = 8194,

            AbnormalMessageFlowDisconnect   = 5001,
            LoadToRaceTiemoutDisconnect     = 5008
        }

        public RaiseErrorEvent() : base(GameEventCode.RaiseErrorEvent, true, true) {}

        [EventParameter(Code = 150, IsOptional = false)]
        public ErrorTypes ErrorType { get; set; }

        [EventParameter(Code = 151, IsOptional = false)]
        public string DebugString { get; set; }
    }
}
