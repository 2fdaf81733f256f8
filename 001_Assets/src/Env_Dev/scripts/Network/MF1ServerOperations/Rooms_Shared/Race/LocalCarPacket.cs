/*
 * Packs a local car's race state from ILocalPacketData into the base packet's cached Hashtable and
 * reads it back, using fixed byte keys from 161 to 187. The two booleans share one bit-flag byte
 * under key 186.
 */
using System;
using System.Collections;
using UnityEngine;

namespace MF1ServerOperations.Shared.Race
{
    public class LocalCarPacket : AbstractCarPacket<ILocalPacketData>
    {
        public LocalCarPacket() { }

        /// <summary>
        /// Bit positions within the byte at key 186; only the lowest two bits are read or written.
        /// </summary>
        [Flags]
        private enum Flags : byte
        {
            IsServerForce = (1 << 0),
            HasFastestLapInSession = (1 << 1),
            Unused3 = (1 << 2),
            Unused4 = (1 << 3),
            Unused5 = (1 << 4),
            Unused6 = (1 << 5),
            Unused7 = (1 << 6),
            Unused8 = (1 << 7)
        }

        public override void FromHashtable(Hashtable from, ILocalPacketData to)
        {
            // The casts must match the boxed types written by ToHashtable exactly: float, bool,
            // byte, int, short, int and int[].
            to.NormalisedTrackPosition = (float)from[(byte)161];
            to.SlipstreamValue = (bool)from[(byte)175];
            to.RacePosition = (byte)from[(byte)178];
            to.CurrentLapTime = (int)from[(byte)181];
            to.CurrentLap = (short)from[(byte)182];
            to.FastestLap = (int)from[(byte)183];
            to.LapTimes = (int[])from[(byte)184];
            // Key 186 is written only when at least one flag is set, so its absence means both
            // flags are false.
            if (from.ContainsKey((byte)186))
            {
                Flags Encoded = (Flags)(byte)from[(byte)186];
                // Each flag is tested against its own mask. For example, a stored 3 sets both
                // IsServerForce and HasFastestLapInSession, while a stored 2 sets only the
                // fastest-lap flag.
                to.IsServerForce       = ((((byte)Encoded) & ((byte)Flags.IsServerForce)) == ((byte)Flags.IsServerForce));
                to.HasFastestLapInSession = ((((byte)Encoded) & ((byte)Flags.HasFastestLapInSession)) == ((byte)Flags.HasFastestLapInSession));
            }
            else
            {
                to.IsServerForce          = false;
                to.HasFastestLapInSession = false;
            }
            to.CarStateFlags = (int)from[(byte)187];
        }

        protected override void ToHashtable(ILocalPacketData from, Hashtable to)
        {
            // The base class passes in the same table on every rebuild, so it is cleared first;
            // otherwise Add would throw on keys that are already present.
            to.Clear();

            to.Add((byte)161, from.NormalisedTrackPosition);
            to.Add((byte)175, from.SlipstreamValue);
            to.Add((byte)178, from.RacePosition);
            to.Add((byte)181, from.CurrentLapTime);
            to.Add((byte)182, from.CurrentLap);
            to.Add((byte)183, from.FastestLap);
            to.Add((byte)184, from.LapTimes);
            Flags encodedSet = (Flags)0;
            encodedSet |= ((from.IsServerForce == true) ? (Flags.IsServerForce) : 0);
            encodedSet |= ((from.HasFastestLapInSession == true) ? (Flags.HasFastestLapInSession) : 0);
            if (((byte)encodedSet) > 0)
            {
                to.Add((byte)186, (byte)encodedSet);
            }
            to.Add((byte)187, from.CarStateFlags);
        }

    }
}
