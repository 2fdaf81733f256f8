using System.Collections;
using Master.Operations;

namespace MF1ServerOperations.GameOperations
{
    public class SetPropertiesOperationEx : GameOperationEx
    {
        public SetPropertiesOperationEx(IRpcProtocol protocol, OperationRequest operationRequest)
            : base (protocol, (byte)GameOperationCode.SetProperties, true, true, operationRequest)
        {}

        public SetPropertiesOperationEx()
            : this(null, null)
        {}

        [RequestParameter(Code = (byte)GamePropertyParameterCodes.ActorNumber, IsOptional = true)]
        public int ActorNumber { get; set; }

        [RequestParameter(Code = (byte)GamePropertyParameterCodes.Broadcast, IsOptional = true)]
        public bool Broadcast { get; set; }

        [RequestParameter(Code = (byte)GamePropertyParameterCodes.Properties)]
        public Hashtable Properties { get; set; }
    }
}
