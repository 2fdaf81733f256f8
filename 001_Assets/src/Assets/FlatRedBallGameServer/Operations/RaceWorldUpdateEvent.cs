/*
 * Carries a world-state table and a server network time under keys 150 and 151, with both
 * conversions written by hand.
 */
namespace MF1ServerOperations
{
    using System.Collections;
    using System.Collections.Generic;
    using Master.Operations;
    using MF1ServerOperations;
    using MF1ServerOperations.GameOperations;
    public class RaceWorldUpdateEvent : GamePackageEx
    {
        /// <summary>
        /// Data starts as an empty table, so ToParameters writes a table even before FromParameters
        /// has run.
        /// </summary>
        public RaceWorldUpdateEvent() : base(Master.Operations.GameEventCode.RaceWorldUpdate, false, true, false)
        {
            this.Data = new Hashtable();
        }

        [EventParameterAttribute(Code = 150 /* World Update */, IsOptional = false)]
        public Hashtable Data { get; set; }

        [EventParameterAttribute(Code = 151 /* Server Network Time */, IsOptional = false)]
        public int ServerNetworkTime { get; set; }

        /// <summary>
        /// Expects both values nested in an inner dictionary under key 245, not at the top level
        /// where ToParameters puts them.
        /// </summary>
        public override void FromParameters(Dictionary<byte, object> package)
        {
            Dictionary<byte, object> parameters = (Dictionary<byte, object>)package[(byte)245];
            // The as-cast leaves Data null if key 150 holds another type, while the int cast below
            // throws instead.
            Data = parameters[(byte)150] as Hashtable;
            ServerNetworkTime = (int)parameters[(byte)151];
        }

        public override Dictionary<byte, object> ToParameters()
        {
            var d = new Dictionary<byte, object>();

            d.Add((byte)150, this.Data);
            d.Add((byte)151, this.ServerNetworkTime);
            
            return d;
        }
    }
}
