/*
 * Request for the SetProperties operation carrying a Hashtable of properties plus an optional
 * actor number and broadcast switch, each bound to a GameParameter code.
 */
using System.Collections;
using Master.Operations;

namespace MF1ServerOperations.GameOperations
{
    public class SetPropertiesOperationEx : GameOperationEx
    {
        public SetPropertiesOperationEx(IRpcProtocol protocol, OperationRequest operationRequest)
            : base (protocol, GameOperationCode.SetProperties, true, true, operationRequest)
        {}

        /// <summary>
        /// Chains to the main constructor with a null protocol and request, so the operation can be
        /// built without an incoming request.
        /// </summary>
        public SetPropertiesOperationEx()
            : this(null, null)
        {}

        [RequestParameter(Code = (byte)GameParameter.ActorNr, IsOptional = true)]
        public int ActorNumber { get; set; }

        [RequestParameter(Code = (byte)GameParameter.Broadcast, IsOptional = true)]
        public bool Broadcast { get; set; }

        [RequestParameter(Code = (byte)GameParameter.Properties)]
        public Hashtable Properties { get; set; }
    }
}
