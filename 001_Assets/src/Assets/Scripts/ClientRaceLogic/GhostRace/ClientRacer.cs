using System;
using System.Collections;
using static MF1ServerOperations.InRaceEvent;
using MF1ServerOperations.Shared.Race;
using Half = MF1ServerOperations.Shared.Utilities.Half;

/// <summary>
/// Client-side racer state built from a UserState. The two packet methods below write fields into a
/// hashtable under fixed byte keys.
/// </summary>
public class ClientRacer : NormalCarData
{
	// SlipstreamValue was a bool so there was no granular data, ClientRacer doesn't get a packet so has to regenerate the data from the packet in the bool flag. 
	public float Slipstreaming = 0.0f;
	public int Overtakes;
	public int TimesOvertaken;
	/// <summary>
	/// These bits are packed into the single byte sent under key 186. Only the first two are ever
	/// set here.
	/// </summary>
	[Flags]
	private enum Flags : byte
	{
		IsServerForce			= (1 << 0),
		HasFastestLapInSession	= (1 << 1),
		Unused3					= (1 << 2),
		Unused4					= (1 << 3),
		Unused5					= (1 << 4),
		Unused6					= (1 << 5),
		Unused7					= (1 << 6),
		Unused8					= (1 << 7)
	}

	private UserState m_userState;
	private Hashtable m_userProperties = new Hashtable();
	private NormalCarPacket m_packet = new NormalCarPacket();


	/// <summary>
	/// Starts on lap 1 with zeroed times. LapTimes stays null until it is assigned.
	/// </summary>
	public ClientRacer(UserState user)
	{
		m_userState = user;
		CurrentLapTime = 0;
		CurrentLap = 1;
		FastestLap = 0;
		LastLapTime = 0;

		// Which array index is used is defined by the game (Race.CarFrom1BasedPosition).
		ActorNumber = user.ActorNumber;

		// Ignore is used by remote Racers when they have retired, we do nothing to them then.
		Ignore = false;

		// Ignore recording the time for this Racer, (in Qualification races we don't want to record times).
		RecordTime = true;

		HasPassedPreviousGates = false;
	}

	public int CurrentLapTime { get; set; }
	public Int16 CurrentLap { get; set; }
	public float LapProgress { get; set; }
	public int FastestLap { get; set; }
	public int[] LapTimes { get; set; }
	public int LastLapTime { get; set; }
	public int StartLapTime { get; set; }
	public float PreviousNormalizedPosition { get; set; }
	public int OldGate { get; set; }
	public int CurrentGate { get; set; }
	public int NextGate { get; set; }
	public int GatesThisLap { get; set; }
	public int RaceStartTime { get; set; }
	public int LastLapFinishTime { get; set; }
	public int LastGatingUpdateTicks { get; set; }


	/// <summary>
	/// Copies lap and gating state from source. LapTimes gets a fresh array, so later edits to
	/// either racer's lap times stay separate. source.LapTimes must not be null. Flags, packet,
	/// user, properties, Ignore and RecordTime are not copied.
	/// </summary>
	public void Duplicate(ClientRacer source)
	{
		CurrentLapTime = source.CurrentLapTime;
		CurrentLap = source.CurrentLap;
		LapProgress = source.LapProgress;
		FastestLap = source.FastestLap;
		LastLapTime = source.LastLapTime;
		StartLapTime = source.StartLapTime;
		PreviousNormalizedPosition = source.PreviousNormalizedPosition;
		OldGate = source.OldGate;
		CurrentGate = source.CurrentGate;
		NextGate = source.NextGate;
		GatesThisLap = source.GatesThisLap;
		LastGatingUpdateTicks = source.LastGatingUpdateTicks;
		LapTimes = new int[source.LapTimes.Length];
		Array.Copy(source.LapTimes, this.LapTimes, source.LapTimes.Length);
		RaceStartTime = source.RaceStartTime;
		LastLapFinishTime = source.LastLapFinishTime;
		this.ActorNumber = source.ActorNumber;
	}

	public bool SlipstreamValue
	{
		// Derived from Slipstreaming, so any value above zero reads as true.
		get { return Slipstreaming > 0.0f; }
		set
		{
			//Slipstream value by definition is normally from LocalUser/Racer, it isn't set by the server,
			//it is reported from the racer themselves.
			throw new NotImplementedException("Should not set Slipstreaming flag this way!!!");
		}
	}

	/// <summary>
	/// Used for remote Racers that have retired to prevent them from being processed.
	/// </summary>
	public bool Ignore { get; set; }

	/// <summary>
	/// If this is false then we do not record the times for this Racer (eg. qualification racing).
	/// </summary>
	public bool RecordTime { get; set; }

	/// <summary>
	/// Used by FF1 logic to make sure the Racer has passed over the start line before they can finish the race.
	/// </summary>
	public bool HasPassedPreviousGates { get; set; }

	public bool OnLapOne { get; set; }

	public NormalCarPacket Packet
	{
		get { return m_packet; }
		set { m_packet = value; }
	}

	public InRaceEventFlags InRaceEventFlags { get; set; }

	public UserState User { get { return m_userState; } }

	public Hashtable UserProperties { get { return m_userProperties; } }
	//Used to flag up that properties has been updated, and the r3ace should call update properties
	public bool HavePropertiesUpdated { get; set; }

	//This flag should identify if this client Racer is a Ghost racer, if it is you have to keep it's velocity up to date etc
	public bool IsGhost { get; set; }

	public void SetCarStateFlag(MicroF1.GameData.CarStateFlags flag, bool value)
	{
		if(value)
		{
			CarStateFlags |= (int)flag;	// Use OR to add the flag.
		}
		else
		{
			CarStateFlags &= ~(int)flag;	// Use AND with NOT to remove the flag.
		}
	}

	/// <summary>
	/// LapTimes is an array reference, so the local data shares this racer's array rather than
	/// holding its own copy.
	/// </summary>
	public void ToLocalCarData(LocalCarData data)
	{
		data.NormalisedTrackPosition	= NormalisedTrackPosition;
		data.SlipstreamValue			= SlipstreamValue;
		data.RacePosition				= RacePosition;
		data.CurrentLap					= CurrentLap;
		data.CurrentLapTime				= CurrentLapTime;
		data.FastestLap					= FastestLap;
		data.LapTimes					= LapTimes;
		data.CarStateFlags				= CarStateFlags;
		data.IsServerForce				= IsServerForce;
		data.HasFastestLapInSession		= HasFastestLapInSession;
	}

	/// <summary>
	/// Optimised the outputting of critical dynamic custom properties, used to send out network properties packet.
	/// Only includes changing elements of the data structure.
	/// </summary>
	/// <param name="to">output to be written to</param>
	public void ToLocalPacketHashtable(Hashtable to)
	{
		// Hashtable.Add throws on a duplicate key, so the table must be cleared before a reused
		// one is refilled.
		to.Clear();

		to.Add((byte)161,	NormalisedTrackPosition);
		to.Add((byte)175,	SlipstreamValue);
		to.Add((byte)178,	RacePosition);
		to.Add((byte)181,	CurrentLapTime);
		to.Add((byte)182,	CurrentLap);
		to.Add((byte)183,	FastestLap);
		to.Add((byte)184,	LapTimes);

		// With both flags true the byte is 3, and with neither it is 0. In the second case key 186
		// is left out, so a missing key means no flags.
		Flags flags = 0;
		flags = (Flags)((byte)flags | (IsServerForce			? (byte)Flags.IsServerForce			: (byte)0));
		flags = (Flags)((byte)flags | (HasFastestLapInSession	? (byte)Flags.HasFastestLapInSession: (byte)0));

		if((byte)flags > 0)
		{
			to.Add((byte)186, (byte)flags);
		}

		to.Add((byte)187, CarStateFlags);
	}

	/// <summary>
	/// Output the dynamic packet data to hashtable.
	/// code optimisation due to performance sensitivity
	/// </summary>
	public void ToNormalPacketHashtable(Hashtable to)
	{
		to.Clear();

		// X and Z position stay full floats. Y, rotation, velocity and angular velocity go out as
		// half precision and lose significant bits.
		to.Add((byte)150,	PosX);
		to.Add((byte)151,	Half.SingleToHalf(PosY));
		to.Add((byte)152,	PosZ);
		to.Add((byte)153,	Half.SingleToHalf(RotX));
		to.Add((byte)154,	Half.SingleToHalf(RotY));
		to.Add((byte)155,	Half.SingleToHalf(RotZ));
		to.Add((byte)156,	Half.SingleToHalf(RotW));
		to.Add((byte)157,	Half.SingleToHalf(VelX));
		to.Add((byte)158,	Half.SingleToHalf(VelY));
		to.Add((byte)159,	Half.SingleToHalf(VelZ));
		to.Add((byte)160,	Timestamp);
		to.Add((byte)161,	NormalisedTrackPosition);
		to.Add((byte)162,	Half.SingleToHalf(AngularVelX));
		to.Add((byte)163,	Half.SingleToHalf(AngularVelY));
		to.Add((byte)164,	Half.SingleToHalf(AngularVelZ));
		to.Add((byte)175,	SlipstreamValue);
		to.Add((byte)179,	SmoothedRPM);
		to.Add((byte)180,	(byte)CurrentGear);
		// Key numbers differ from ToLocalPacketHashtable. Here 181 carries CarStateFlags and 187
		// RacePosition; there 181 is CurrentLapTime and 187 is CarStateFlags.
		to.Add((byte)181,	CarStateFlags);
		to.Add((byte)187,	RacePosition);
		to.Add((byte)188,	VFX);
	}

	/// <summary>
	/// True if any bit of flag is set in CarStateFlags.
	/// </summary>
	public bool GetCarStateFlag(MicroF1.GameData.CarStateFlags flag)
	{
		return (CarStateFlags & (int)flag) != 0;
	}
}
