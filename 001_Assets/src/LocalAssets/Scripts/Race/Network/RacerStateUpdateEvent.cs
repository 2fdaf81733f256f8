/*
 * Compact form of the racer snapshot. PosX, PosZ, time, track position, angular velocity, RPM and
 * gear keep full size, while PosY, the four rotation components and the three velocity components
 * are held only as 16-bit shorts made by Half.SingleToHalf. The float properties for those values
 * have no storage of their own and convert on every get and set, so the Packed properties are what
 * the hashtable methods write and read. Three status booleans travel as bits of one optional byte
 * under key 185, and an int travels under key 186.
 */
using System;
using System.Collections;
using Master.Operations;
using Half = MF1ServerOperations.Shared.Utilities.Half;

namespace MF1ServerOperations
{
    public class RacerStateUpdateEvent : GamePackageEx
    {
        /// <summary>
        /// Only bits 1 to 3 are read or written here, so HasClientForcedUpdate is 2, IsKERSInUse 4
        /// and IsDRSInUse 8. With both KERS and DRS in use the byte is 4 | 8 = 12, and bit 0 has no
        /// member.
        /// </summary>
        [Flags]
        enum UpdateFlags : byte
        {
            HasClientForcedUpdate = (byte)(1 << 1),
            IsKERSInUse           = (byte)(1 << 2),
            IsDRSInUse            = (byte)(1 << 3),
            Unused5               = (byte)(1 << 4),
            Unused6               = (byte)(1 << 5),
            Unused7               = (byte)(1 << 6),
            Unused8               = (byte)(1 << 7),
        }

        /// <summary>
        /// Same PositionUpdate code as RacePositionUpdateEvent, but keys 151 and 153 to 159 hold
        /// shorts here, so one class's table fails the other's casts.
        /// </summary>
        public RacerStateUpdateEvent()
            : base(GameEventCode.PositionUpdate, false, true, false)
        { }

        [EventParameter(Code = 150, IsOptional = false)]
        public float PosX { get; set; }
        [EventParameter(Code = 151, IsOptional = false)]
        public short PackedPosY {get; set;}
        /// <summary>
        /// A 16-bit short cannot represent every float, so reading PosY after setting it can give a
        /// slightly different value. The same holds for the rotation and velocity properties.
        /// </summary>
        public float PosY { get { return Half.HalfToSingle(PackedPosY); } set { PackedPosY = Half.SingleToHalf(value); } }
        [EventParameter(Code = 152, IsOptional = false)]
        public float PosZ { get; set; }

        public float RotX { get { return Half.HalfToSingle(PackedRotX); } set { PackedRotX = Half.SingleToHalf(value); } }
        public float RotY { get { return Half.HalfToSingle(PackedRotY); } set { PackedRotY = Half.SingleToHalf(value); } }
        public float RotZ { get { return Half.HalfToSingle(PackedRotZ); } set { PackedRotZ = Half.SingleToHalf(value); } }
        public float RotW { get { return Half.HalfToSingle(PackedRotW); } set { PackedRotW = Half.SingleToHalf(value); } }

        [EventParameter(Code = 153, IsOptional = false)]
        public short PackedRotX { get; set; }
        [EventParameter(Code = 154, IsOptional = false)]
        public short PackedRotY { get; set; }
        [EventParameter(Code = 155, IsOptional = false)]
        public short PackedRotZ { get; set; }
        [EventParameter(Code = 156, IsOptional = false)]
        public short PackedRotW { get; set; }

        public float VelX { get { return Half.HalfToSingle(PackedVelX); } set { PackedVelX = Half.SingleToHalf(value); } }
        public float VelY { get { return Half.HalfToSingle(PackedVelY); } set { PackedVelY = Half.SingleToHalf(value); } }
        public float VelZ { get { return Half.HalfToSingle(PackedVelZ); } set { PackedVelZ = Half.SingleToHalf(value); } }

        [EventParameter(Code = 157, IsOptional = false)]
        public short PackedVelX { get; set; }
        [EventParameter(Code = 158, IsOptional = false)]
        public short PackedVelY { get; set; }
        [EventParameter(Code = 159, IsOptional = false)]
        public short PackedVelZ { get; set; }

        [EventParameter(Code = 160, IsOptional = false)]
        public int Time { get; set; }

        [EventParameter(Code = 161, IsOptional = false)]
        public float NormalisedTrackPosition { get; set; }

        [EventParameter(Code = 162, IsOptional = false)]
        public float AngularVelX { get; set; }
        [EventParameter(Code = 163, IsOptional = false)]
        public float AngularVelY { get; set; }
        [EventParameter(Code = 164, IsOptional = false)]
        public float AngularVelZ { get; set; }

        [EventParameter(Code = 179, IsOptional = false)]
        public float SmoothedRPM { get; set; }
        [EventParameter(Code = 180, IsOptional = false)]
        public int CurrentGear { get; set; }

        /// <summary>
        /// Neither hashtable method reads or writes this property; they build key 185 from
        /// ClientForcedUpdate, KERSInUse and DRSInUse instead.
        /// </summary>
        [EventParameter(Code = 185, IsOptional = true)]
        public byte Flags { get; set; }
        [EventParameter(Code = 186, IsOptional = true)]
        public int VFX { get; set; }

        public bool Paused { get; set; }
        public bool ClientForcedUpdate { get; set; }
        public bool KERSInUse { get; set; }
        public bool DRSInUse { get; set; }

        /// <summary>
        /// Every key except 185 and 186 is required and must hold exactly the cast type: short for
        /// the packed values, float or int elsewhere. A missing key throws when its null is
        /// unboxed.
        /// </summary>
        public override void FromHashtable(Hashtable table)
        {
            PosX = (float)table[(byte)150];
            PackedPosY = (short)table[(byte)151];
            PosZ = (float)table[(byte)152];

            PackedRotX = (short)table[(byte)153];
            PackedRotY = (short)table[(byte)154];
            PackedRotZ = (short)table[(byte)155];
            PackedRotW = (short)table[(byte)156];

            PackedVelX = (short)table[(byte)157];
            PackedVelY = (short)table[(byte)158];
            PackedVelZ = (short)table[(byte)159];

            Time = (int)table[(byte)160];

            NormalisedTrackPosition = (float)table[(byte)161];

            AngularVelX = (float)table[(byte)162];
            AngularVelY = (float)table[(byte)163];
            AngularVelZ = (float)table[(byte)164];

            ActorNr = (int)table[(byte)177];
            SmoothedRPM = (float)table[(byte)179];
            CurrentGear = (int)table[(byte)180];

            // An absent flag byte means all three booleans are false, which matches ToHashtable
            // leaving the key out when none is set.
            if (table.ContainsKey((byte)185))
            {
                var flags = (UpdateFlags)(byte)table[(byte)185];
                ClientForcedUpdate = (flags & UpdateFlags.HasClientForcedUpdate) == UpdateFlags.HasClientForcedUpdate;
                KERSInUse = (flags & UpdateFlags.IsKERSInUse) == UpdateFlags.IsKERSInUse;
                DRSInUse = (flags & UpdateFlags.IsDRSInUse) == UpdateFlags.IsDRSInUse;
            }
            else
            {
                ClientForcedUpdate = false;
                KERSInUse = false;
                DRSInUse = false;
            }

            // When key 186 is absent, VFX keeps whatever value it already had rather than being
            // reset.
            if (table.ContainsKey((byte)186))
            {
                VFX = (int)table[(byte)186];
            }
        }

        /// <summary>
        /// Writes the packed shorts, not the float views, so the receiver gets the
        /// already-converted values.
        /// </summary>
        public override Hashtable ToHashtable()
        {
            Hashtable table = new Hashtable();
            table.Add((byte)150, PosX);
            table.Add((byte)151, PackedPosY);
            table.Add((byte)152, PosZ);

            table.Add((byte)153, PackedRotX);
            table.Add((byte)154, PackedRotY);
            table.Add((byte)155, PackedRotZ);
            table.Add((byte)156, PackedRotW);

            table.Add((byte)157, PackedVelX);
            table.Add((byte)158, PackedVelY);
            table.Add((byte)159, PackedVelZ);

            table.Add((byte)160, Time);

            table.Add((byte)161, NormalisedTrackPosition);

            table.Add((byte)162, AngularVelX);
            table.Add((byte)163, AngularVelY);
            table.Add((byte)164, AngularVelZ);

            table.Add((byte)177, ActorNr);
            table.Add((byte)179, SmoothedRPM);
            table.Add((byte)180, CurrentGear);

            UpdateFlags flags = 0;
            flags |= ClientForcedUpdate ? UpdateFlags.HasClientForcedUpdate : 0;
            flags |= KERSInUse ? UpdateFlags.IsKERSInUse : 0;
            flags |= DRSInUse ? UpdateFlags.IsDRSInUse : 0;
            // The flag byte is added only when at least one bit is set. For example, DRSInUse
            // alone gives 8 and is sent, while all three false gives 0 and no key.
            if (flags > 0) table.Add((byte)185, (byte)flags);

            // VFX is always written, even though FromHashtable treats it as optional.
            table.Add((byte)186, VFX);

            return table;
        }
    }
}
