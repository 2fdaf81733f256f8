/*
 * Carries one racer's full-precision movement snapshot (position, rotation, linear and angular
 * velocity, a world-space mouse hit point, per-frame velocity change, driver inputs, status flags,
 * race position, RPM and gear) and converts it to and from a Hashtable keyed by boxed bytes 150 to
 * 180. ToHashtable writes every property plus ActorNr, and FromHashtable reads back exactly the
 * same keys. No key is optional in either direction, and key 175 is never used.
 */
using System;
using System.Collections;
using Master.Operations;

namespace MF1ServerOperations
{
    public class RacePositionUpdateEvent : GamePackageEx
    {
        /// <summary>
        /// Bit flags packed into one byte that combine with |, so a value with WrongDirection and
        /// Stationary both set is 1 | 2 = 3.
        /// </summary>
        [Flags]
        public enum RacePositionFlags : byte
        {
            WrongDirection = (byte)(1 << 0),
            Stationary     = (byte)(1 << 1),
        }

        /// <summary>
        /// Uses GameEventCode.PositionUpdate, the same code RacerStateUpdateEvent passes, although
        /// that class stores keys 151 and 153 to 159 as shorts where this one stores floats.
        /// </summary>
        public RacePositionUpdateEvent()
            : base(GameEventCode.PositionUpdate, false, true, false)
        { }

        /// <summary>
        /// The Code on each attribute equals the byte key that FromHashtable and ToHashtable use
        /// for the same property, so renumbering one means renumbering all three places.
        /// </summary>
        [EventParameter(Code = 150, IsOptional = false)]
        public float PosX { get; set; }
        [EventParameter(Code = 151, IsOptional = false)]
        public float PosY { get; set; }
        [EventParameter(Code = 152, IsOptional = false)]
        public float PosZ { get; set; }

        [EventParameter(Code = 153, IsOptional = false)]
        public float RotX { get; set; }
        [EventParameter(Code = 154, IsOptional = false)]
        public float RotY { get; set; }
        [EventParameter(Code = 155, IsOptional = false)]
        public float RotZ { get; set; }
        [EventParameter(Code = 156, IsOptional = false)]
        public float RotW { get; set; }

        [EventParameter(Code = 157, IsOptional = false)]
        public float VelX { get; set; }
        [EventParameter(Code = 158, IsOptional = false)]
        public float VelY { get; set; }
        [EventParameter(Code = 159, IsOptional = false)]
        public float VelZ { get; set; }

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

        [EventParameter(Code = 165, IsOptional = false)]
        public float WorldSpaceMouseHitX { get; set; }
        [EventParameter(Code = 166, IsOptional = false)]
        public float WorldSpaceMouseHitY { get; set; }
        [EventParameter(Code = 167, IsOptional = false)]
        public float WorldSpaceMouseHitZ { get; set; }

        [EventParameter(Code = 168, IsOptional = false)]
        public float FrameVelocityDeltaX { get; set; }
        [EventParameter(Code = 169, IsOptional = false)]
        public float FrameVelocityDeltaY { get; set; }
        [EventParameter(Code = 170, IsOptional = false)]
        public float FrameVelocityDeltaZ { get; set; }

        [EventParameter(Code = 171, IsOptional = false)]
        public float Acceleration { get; set; }
        [EventParameter(Code = 172, IsOptional = false)]
        public float Steering { get; set; }
        [EventParameter(Code = 173, IsOptional = false)]
        public float Brake { get; set; }
        [EventParameter(Code = 174, IsOptional = false)]
        public bool Reverse { get; set; }

        /// <summary>
        /// Code 176 follows Reverse at 174 with 175 left out, and 177 is taken by ActorNr in the
        /// hashtable methods.
        /// </summary>
        [EventParameter(Code = 176, IsOptional = false)]
        public RacePositionFlags Flags { get; set; }
        [EventParameter(Code = 178, IsOptional = false)]
        public byte RacePosition { get; set; }
        [EventParameter(Code = 179, IsOptional = false)]
        public float SmoothedRPM { get; set; }
        [EventParameter(Code = 180, IsOptional = false)]
        public int CurrentGear { get; set; }
		
        /// <summary>
        /// Each read is an unboxing cast, so the table must hold every key from 150 to 180 except
        /// 175, each with a value of exactly the cast type. A missing key yields null and throws,
        /// and a double or int under a float key throws InvalidCastException. Keys must be boxed
        /// bytes, because a boxed int such as 150 never equals a boxed byte 150 in a Hashtable.
        /// </summary>
        public override void FromHashtable(Hashtable package)
        {
            Hashtable hashtable = package as Hashtable;
            PosX = (float)hashtable[(byte)150];
            PosY = (float)hashtable[(byte)151];
            PosZ = (float)hashtable[(byte)152];

            RotX = (float)hashtable[(byte)153];
            RotY = (float)hashtable[(byte)154];
            RotZ = (float)hashtable[(byte)155];
            RotW = (float)hashtable[(byte)156];

            VelX = (float)hashtable[(byte)157];
            VelY = (float)hashtable[(byte)158];
            VelZ = (float)hashtable[(byte)159];

            Time = (int)hashtable[(byte)160];

            NormalisedTrackPosition = (float)hashtable[(byte)161];

            AngularVelX = (float)hashtable[(byte)162];
            AngularVelY = (float)hashtable[(byte)163];
            AngularVelZ = (float)hashtable[(byte)164];

            WorldSpaceMouseHitX = (float)hashtable[(byte)165];
            WorldSpaceMouseHitY = (float)hashtable[(byte)166];
            WorldSpaceMouseHitZ = (float)hashtable[(byte)167];

            FrameVelocityDeltaX = (float)hashtable[(byte)168];
            FrameVelocityDeltaY = (float)hashtable[(byte)169];
            FrameVelocityDeltaZ = (float)hashtable[(byte)170];

            Acceleration = (float)hashtable[(byte)171];
            Steering = (float)hashtable[(byte)172];
            Brake = (float)hashtable[(byte)173];
            Reverse = (bool)hashtable[(byte)174];

            // Flags travel as a plain byte, so the value is unboxed as byte first and then
            // converted to the enum, mirroring how ToHashtable writes it.
            Flags = (RacePositionFlags)(byte)hashtable[(byte)176];

            // ActorNr has no property in this class, yet it is filled from key 177 like the
            // declared ones.
            ActorNr = (int)hashtable[(byte)177];
            RacePosition = (byte)hashtable[(byte)178];
            SmoothedRPM = (float)hashtable[(byte)179];
            CurrentGear = (int)hashtable[(byte)180];
        }
		
        /// <summary>
        /// Builds a fresh table on each call with one entry per property. Hashtable.Add throws on a
        /// repeated key, so every byte key must stay distinct, and values are boxed as their
        /// declared types, which is what FromHashtable's casts expect.
        /// </summary>
        public override Hashtable ToHashtable()
        {
            Hashtable hashtable = new Hashtable();
            hashtable.Add((byte)150, PosX);
            hashtable.Add((byte)151, PosY);
            hashtable.Add((byte)152, PosZ);

            hashtable.Add((byte)153, RotX);
            hashtable.Add((byte)154, RotY);
            hashtable.Add((byte)155, RotZ);
            hashtable.Add((byte)156, RotW);

            hashtable.Add((byte)157, VelX);
            hashtable.Add((byte)158, VelY);
            hashtable.Add((byte)159, VelZ);

            hashtable.Add((byte)160, Time);

            hashtable.Add((byte)161, NormalisedTrackPosition);

            hashtable.Add((byte)162, AngularVelX);
            hashtable.Add((byte)163, AngularVelY);
            hashtable.Add((byte)164, AngularVelZ);

            hashtable.Add((byte)165, WorldSpaceMouseHitX);
            hashtable.Add((byte)166, WorldSpaceMouseHitY);
            hashtable.Add((byte)167, WorldSpaceMouseHitZ);

            hashtable.Add((byte)168, FrameVelocityDeltaX);
            hashtable.Add((byte)169, FrameVelocityDeltaY);
            hashtable.Add((byte)170, FrameVelocityDeltaZ);

            hashtable.Add((byte)171, Acceleration);
            hashtable.Add((byte)172, Steering);
            hashtable.Add((byte)173, Brake);
            hashtable.Add((byte)174, Reverse);

            hashtable.Add((byte)176, (byte)Flags);

            hashtable.Add((byte)177, ActorNr);
            hashtable.Add((byte)178, RacePosition);
            hashtable.Add((byte)179, SmoothedRPM);
            hashtable.Add((byte)180, CurrentGear);

            return hashtable;
        }
    }
}
