/*
 * Holds one racer's finishing record and converts it to and from a Hashtable keyed by bytes from
 * RaceResultParamCodes. Core fields are always written and always read, and a missing core key
 * makes FromHashtable throw. Licensed team and driver, car rating and cup information are written
 * only when set and read only when present, otherwise keeping their earlier values. Both methods
 * are virtual, and TimeTrialResult extends them by calling the base first.
 */
using System.Collections;
using System;

using Shared.Race;
using Shared;

using MicroF1.GameData;

namespace Master.Operations
{
	public class RaceResult
	{
		public RaceResult() { }
		
		public string 	ActorName { get; set; }
		public int 		ActorNr { get; set; }
		public long		UserID { get; set; }
		
		public UserRaceFinishReason	State { get; set; }		// Whether this race entry finished a race properly
		public int					FastestLap { get; set; }	// ms
		public int					FinishTime { get; set; }	// ms
		
		public int				CompletedLapsCount { get; set; }
		public int[]			LapTimes { get; set; }
		public float			NormalizedLapProgress { get; set; }
		
		public int				FinishPosition { get; set; }
		public int				ObjectivePosition { get; set; }
		public int?				LicensedTeamID { get; set; }
		public int?				LicensedDriverID { get; set; }
		public int?				CarCPI { get; set; }
		public int				GridStartPosition { get; set; }
		public bool 			HasFastestLap { get; set; }
	    public Hashtable        CupInformation { get; set; }
	    public int              BeatenLicensedTeams { get; set; }
	    public int              Overtakes { get; set; }

	    public float GoldBoost { get; set; }
	    public float TPBoost { get; set; }

		public virtual Hashtable ToHashtable()
		{
			Hashtable raceResult = new Hashtable();

			// State goes in as its enum value, while FromHashtable reads it with an unboxing cast
			// to byte before converting to UserRaceFinishReason.
			raceResult.Add((byte)(RaceResultParamCodes.State), this.State);
	        raceResult.Add( (byte)( RaceResultParamCodes.CompletedLaps ), CompletedLapsCount );
	        raceResult.Add( (byte)( RaceResultParamCodes.LapProgress ), NormalizedLapProgress );
	        raceResult.Add( (byte)( RaceResultParamCodes.FinishTime ), FinishTime );
	        raceResult.Add( (byte)( RaceResultParamCodes.FastestLap ), FastestLap );
	        raceResult.Add( (byte)( RaceResultParamCodes.ActorName ), ActorName );

	        raceResult.Add( (byte)( RaceResultParamCodes.ActorNumber ), ActorNr );
	        raceResult.Add( (byte)( RaceResultParamCodes.UserID ), UserID );


	        raceResult.Add( (byte)( RaceResultParamCodes.RacePosition ), FinishPosition );
	        raceResult.Add( (byte)( RaceResultParamCodes.ObjectivePosition ), ObjectivePosition );

	        raceResult.Add( (byte)( RaceResultParamCodes.GoldBoost ), GoldBoost );
	        raceResult.Add( (byte)( RaceResultParamCodes.TPBoost ), TPBoost );

	        // Nullable ints are added only when they have a value. Boxing a Nullable<int> that has
	        // a value produces a boxed int, so FromHashtable reads it back with a plain (int)
	        // cast.
	        if (LicensedTeamID.HasValue)
	            raceResult.Add((byte)RaceResultParamCodes.LicensedTeamID, LicensedTeamID);

	        if (LicensedDriverID.HasValue)
	            raceResult.Add((byte)RaceResultParamCodes.LicensedDriverID, LicensedDriverID);

	        // Hashtable.Add stores a reference to CupInformation, so later changes to that table
	        // also show in the result table.
	        if (CupInformation != null)
	            raceResult.Add((byte)RaceResultParamCodes.CupInformation, CupInformation);

	        if (CarCPI.HasValue)
	            raceResult.Add((byte)RaceResultParamCodes.CarCPI, CarCPI);

	        raceResult.Add((byte)RaceResultParamCodes.GridStartPosition, GridStartPosition);
	        raceResult.Add( (byte)( RaceResultParamCodes.CompletedFastestLap ), HasFastestLap );

	        raceResult.Add( (byte)( RaceResultParamCodes.BeatenLicensedTeams ), BeatenLicensedTeams );
			return raceResult;
		}

		/// <summary>
		/// Accepts any IDictionary. Every core read is an unboxing cast, so each key must be
		/// present with exactly the written type, for example UserID as a long and GoldBoost as a
		/// float, or the cast throws.
		/// </summary>
		public virtual void FromHashtable(System.Collections.IDictionary data)
		{
			this.State = (UserRaceFinishReason)(byte)(data[(byte)RaceResultParamCodes.State]);
	        CompletedLapsCount = (int)( data[ (byte)( RaceResultParamCodes.CompletedLaps ) ] );
	        NormalizedLapProgress = (float)( data[ (byte)( RaceResultParamCodes.LapProgress ) ] );
	        FinishTime = (int)( data[ (byte)( RaceResultParamCodes.FinishTime ) ] );
	        FastestLap = (int)( data[ (byte)( RaceResultParamCodes.FastestLap ) ] );
	        // A reference cast, so a missing ActorName gives null instead of throwing.
	        ActorName = (string)(data[ (byte)( RaceResultParamCodes.ActorName ) ] );

	        ActorNr = (int)( data[ (byte)( RaceResultParamCodes.ActorNumber ) ] );
	        UserID = (long)( data[ (byte)( RaceResultParamCodes.UserID ) ] );

	        FinishPosition = (int)( (data[ (byte)( RaceResultParamCodes.RacePosition ) ] ) );
	        ObjectivePosition = (int)( data[ (byte)( RaceResultParamCodes.ObjectivePosition ) ] );
	        GridStartPosition = (int)( data[ (byte)( RaceResultParamCodes.GridStartPosition ) ]);
	        HasFastestLap = ( bool )( data[ (byte)( RaceResultParamCodes.CompletedFastestLap ) ] );
	        BeatenLicensedTeams = (int)( data[ (byte)( RaceResultParamCodes.BeatenLicensedTeams ) ] );
	        GoldBoost = (float)(data[ (byte)( RaceResultParamCodes.GoldBoost ) ] );
	        TPBoost = (float)(data[ (byte)( RaceResultParamCodes.TPBoost ) ] );
	        
	        // Optional keys are tested with Contains. When a key is absent, its property is left
	        // as it was, which on a new instance is null.
	        if (data.Contains((byte)RaceResultParamCodes.LicensedTeamID))
	            LicensedTeamID = (int)(data[(byte)RaceResultParamCodes.LicensedTeamID]);

	        if (data.Contains((byte)RaceResultParamCodes.LicensedDriverID))
	            LicensedDriverID = (int)(data[(byte)RaceResultParamCodes.LicensedDriverID]);

	        if (data.Contains((byte)RaceResultParamCodes.CupInformation))
	            CupInformation = (Hashtable)(data[(byte)RaceResultParamCodes.CupInformation]);

	        if (data.Contains((byte)RaceResultParamCodes.CarCPI))
	            CarCPI = (int)(data[(byte)RaceResultParamCodes.CarCPI]);
	    }
	}
}
