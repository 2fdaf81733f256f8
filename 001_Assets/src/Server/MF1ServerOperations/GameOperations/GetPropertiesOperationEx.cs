/*
 * Describes a get-properties operation whose conversion is done by the base class's reflection:
 * ToParameters packs the request-attributed properties, and FromParameters fills the
 * response-attributed ones. Codes 248 and 249 appear on both sides but never clash, since each
 * direction reads only its own attribute set.
 */
namespace MF1ServerOperations.GameOperations
{
    using System.Collections;
    using System.Collections.Generic;
    using Master.Operations;
    using MF1ServerOperations;

    public class GetPropertiesOperationEx : GameOperationEx
    {
        /// <summary>
        /// Passes reflect and reliable as true, so attribute lookups are cached at construction.
        /// </summary>
        public GetPropertiesOperationEx(IRpcProtocol protocol, OperationRequest operationRequest)
            : base(protocol, Master.Operations.GameOperationCode.GetProperties, true, true, operationRequest) { }

        public GetPropertiesOperationEx()
            : this(null, null) { }

        #region OperationRequest Properties

        [Master.Operations.RequestParameterAttribute(Code = 252 /* [Get Actor Props List] */, IsOptional = true)]
        public List<int> ActorNumbers { get; protected set; }

        [Master.Operations.ResponseParameterAttribute(Code = 249 /* Actor Lookup Hashtable */, IsOptional = true)]
        public Hashtable ActorProperties { get; set; }

        [Master.Operations.ResponseParameterAttribute(Code = 104 /* Actor Race State Properties */, IsOptional = true)]
        public Hashtable ActorRaceStateProperties { get; set; }

        [Master.Operations.RequestParameterAttribute(Code = 249 /* [Property Key[] Return values for */, IsOptional = true)]
        public IList ActorPropertyKeys { get; protected set; }

        [Master.Operations.ResponseParameterAttribute(Code = 248 /* Response Game Properties */, IsOptional = true)]
        public Hashtable GameProperties { get; set; }

        [Master.Operations.RequestParameterAttribute(Code = 248 /* [Property Key[] return values a */, IsOptional = true)]
        public IList GamePropertyKeys { get; protected set; }

        /// <summary>
        /// A byte is never null, so it is always packed; with ActorNumbers and ActorPropertyKeys
        /// null and GamePropertyKeys set, ToParameters yields keys 248, 251 and the inherited 103.
        /// </summary>
        [Master.Operations.RequestParameterAttribute(Code = 251 /* Game vs Actor Props */, IsOptional = true)]
        public byte PropertyType { get; protected set; }

        #endregion
    }
}
