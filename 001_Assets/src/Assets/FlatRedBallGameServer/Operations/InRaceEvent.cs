/*
 * Carries one flags value for an in-race event, converted by hand to and from parameter key 150
 * instead of through the base class's reflection.
 */
namespace MF1ServerOperations
{
    using System;
    using System.Collections.Generic;
    using Master.Operations;
    using MF1ServerOperations;
    public class InRaceEvent : GamePackageEx
    {
        [EventParameterAttribute(Code = 150, IsOptional = false)]
        private int m_flags;

        /// <summary>
        /// Passing reflect as false means the base never caches attributes, so the two overrides
        /// below are the only working conversion.
        /// </summary>
        public InRaceEvent() : base(Master.Operations.GameEventCode.InRaceEvent, false, true, true) { }

        public InRaceEvent.InRaceEventFlags Flags
        {
            get
            {
                return (InRaceEventFlags)m_flags;
            }
            set
            {
                m_flags = (int)value;
            }
        }

        /// <summary>
        /// Reads no other key; throws if 150 is missing or its value is not a boxed int.
        /// </summary>
        public override void FromParameters(Dictionary<byte, object> t)
        {
            m_flags = (int)t[(byte)150];
        }

        public override Dictionary<byte, object> ToParameters()
        {
            Dictionary<byte, object> dictionary;
            Dictionary<byte, object> parameters = new Dictionary<byte, object>();
            parameters.Add((byte)150, m_flags);
            dictionary = parameters;
            return dictionary;
        }

        /// <summary>
        /// Bits combine: ResetKers | ResetPosition is stored in m_flags as 3.
        /// </summary>
        [Flags]
        public enum InRaceEventFlags
        {
            None = 0,
            ResetKers = 1,
            ResetPosition = 2,
        }
    }
}
