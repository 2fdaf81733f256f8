/*
 * Sends only timestamp, track progress and race position under keys 160 to 162; key 162 is race
 * position here but angular velocity in NormalCarPacket, so IsSmallPacket's check for key 150 must
 * choose the reader.
 */
using System.Collections;

namespace MF1ServerOperations.Shared.Race
{

    public class SmallCarPacket : AbstractCarPacket<INormalPacketData>
    {
        public static bool IsSmallPacket(Hashtable table)
        {
            return !table.ContainsKey((byte)150);
        }

        public override void FromHashtable(Hashtable from, INormalPacketData to)
        {           
            to.Timestamp = (int)from[(byte)160];
            to.NormalisedTrackPosition = (float)from[(byte)161];
            to.RacePosition = (byte)from[(byte)162];
        }

        protected override void ToHashtable(INormalPacketData from, Hashtable to)
        {
            to.Clear();
            to.Add((byte)160, from.Timestamp);
            to.Add((byte)161, from.NormalisedTrackPosition);
            to.Add((byte)162, from.RacePosition);
        }
    }
}
