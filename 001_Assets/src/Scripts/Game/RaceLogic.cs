/*
 * Base class for pluggable race behaviours. Each virtual hook is empty, so subclasses override
 * only the stages they need. Every hook receives the same ClientRaceDataProvider, which carries
 * the shared race snapshot.
 */
using UnityEngine;
using System.Collections.Generic;
using Master.Operations;
using Shared.Race;

public class RaceLogic
{
	/// <summary>
	/// One object is passed to every hook, so a change one behaviour makes to it, such as
	/// ShouldEndRace or LocalRacer, is seen by any hook that reads it afterwards.
	/// </summary>
	public class ClientRaceDataProvider
	{
		public TrackCornerMarkup TrackCornerData { get; set; }
		public List<ClientRacer> ClientRacers { get; set; }
		public Dictionary<int, ClientRacer> ClientRacerMap { get; set; }
		public int GhostToFollow = 0;
		public ClientRacer LocalRacer = null;
		public ERaceStates RaceState { get; set; }
		public int Timestamp { get; set; }
		public int FixedTimestamp { get; set; }
		public bool ShouldEndRace = false;
	}
	
	
	/// <summary>
	/// Defaults to 0. Subclasses can override it to report a different value.
	/// </summary>
	public virtual int UpdatePriority
	{
		get{ return 0; }
	}
	
	public virtual void Initialise (ClientRaceDataProvider dataProvider){}
	public virtual void RaceReset(ClientRaceDataProvider dataProvider){}
	public virtual void RaceStart(ClientRaceDataProvider dataProvider){}
	public virtual void Update(ClientRaceDataProvider dataProvider){}
	public virtual void RaceEnd(ClientRaceDataProvider dataProvider){}
	public virtual void OnGUI(ClientRaceDataProvider dataProvider){}
	public virtual void OnDrawGizmos(ClientRaceDataProvider dataProvider){}
	public virtual void OnDestroy(ClientRaceDataProvider dataProvider){}	
}
