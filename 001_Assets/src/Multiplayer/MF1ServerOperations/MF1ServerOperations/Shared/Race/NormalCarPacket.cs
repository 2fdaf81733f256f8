/*
 * Packs a car's full network state into a Hashtable keyed by bytes 150 to 188 and unpacks it into
 * an INormalPacketData. X and Z position, timestamp, track progress and RPM stay full floats or
 * ints, while Y position, rotation, velocity and angular velocity are squeezed into shorts through
 * Utilities.Half, trading precision for size. Both methods must agree on every key and boxed type,
 * and SmallCarPacket tells the two formats apart by whether key 150 is present.
 */
using System.Collections;

namespace MF1ServerOperations.Shared.Race 
{
    public class NormalCarPacket : AbstractCarPacket<INormalPacketData>
    {
        /// <summary>
        /// Each key must be present and boxed as the exact type unboxed here; a missing key or,
        /// say, an int where a short is expected throws.
        /// </summary>
        public override void FromHashtable(Hashtable from, INormalPacketData to)
        {            
            to.PosX = (float)from[(byte)150];
            to.PosY = (float)(Utilities.Half.HalfToSingle((short)from[(byte)151]));
            to.PosZ = (float)from[(byte)152];
            to.RotX = Utilities.Half.HalfToSingle((short)from[(byte)153]);
            to.RotY = Utilities.Half.HalfToSingle((short)from[(byte)154]);
            to.RotZ = Utilities.Half.HalfToSingle((short)from[(byte)155]);
            to.RotW = Utilities.Half.HalfToSingle((short)from[(byte)156]);
            to.VelX = Utilities.Half.HalfToSingle((short)from[(byte)157]);
            to.VelY = Utilities.Half.HalfToSingle((short)from[(byte)158]);
            to.VelZ = Utilities.Half.HalfToSingle((short)from[(byte)159]);
            to.Timestamp = (int)from[(byte)160];
            to.NormalisedTrackPosition = (float)from[(byte)161];
            to.AngularVelX = Utilities.Half.HalfToSingle((short)from[(byte)162]);
            to.AngularVelY = Utilities.Half.HalfToSingle((short)from[(byte)163]);
            to.AngularVelZ = Utilities.Half.HalfToSingle((short)from[(byte)164]);
            to.SlipstreamValue = ((bool)from[(byte)175]);
            to.SmoothedRPM = (float)from[(byte)179];
            to.CurrentGear = (byte)from[(byte)180];
            to.CarStateFlags = (int)from[(byte)181];
            to.RacePosition = (byte)from[(byte)187];
            to.VFX = (int)from[(byte)188];
        }   

        protected override void ToHashtable(INormalPacketData from, Hashtable to)
        {
            
            // Clearing drops keys left from a previous packet in a reused table and keeps the Adds
            // below from hitting an existing key.
            to.Clear();
            to.Add((byte)150, from.PosX);
            to.Add((byte)151, Utilities.Half.SingleToHalf(from.PosY));
            to.Add((byte)152, from.PosZ);
            to.Add((byte)153, Utilities.Half.SingleToHalf(from.RotX));
            to.Add((byte)154, Utilities.Half.SingleToHalf(from.RotY));
            to.Add((byte)155, Utilities.Half.SingleToHalf(from.RotZ));
            to.Add((byte)156, Utilities.Half.SingleToHalf(from.RotW));
            to.Add((byte)157, Utilities.Half.SingleToHalf(from.VelX));
            to.Add((byte)158, Utilities.Half.SingleToHalf(from.VelY));
            to.Add((byte)159, Utilities.Half.SingleToHalf(from.VelZ));
            to.Add((byte)160, from.Timestamp);
            to.Add((byte)161, from.NormalisedTrackPosition);
            to.Add((byte)162, Utilities.Half.SingleToHalf(from.AngularVelX));
            to.Add((byte)163, Utilities.Half.SingleToHalf(from.AngularVelY));
            to.Add((byte)164, Utilities.Half.SingleToHalf(from.AngularVelZ));
            to.Add((byte)175, from.SlipstreamValue);
            to.Add((byte)179, from.SmoothedRPM);
            // Written as a byte because FromHashtable unboxes key 180 as byte.
            to.Add((byte)180, (byte)from.CurrentGear);
            to.Add((byte)181, from.CarStateFlags);
            to.Add((byte)187, from.RacePosition);
            to.Add((byte)188, from.VFX);
        }
    }
}
