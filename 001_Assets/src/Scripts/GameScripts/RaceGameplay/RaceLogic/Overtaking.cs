/*
 * Counts overtakes and times overtaken for the local racer by classing every other racer as Ahead,
 * Behind or Centered. Each is compared against a reference progress (lap plus lap fraction), with
 * a boundary band on either side. The reference is the local racer, or the followed ghost when the
 * local racer is ignored. Initialise loads the configuration and the metre conversion, and
 * RaceStart builds the classification. Update, while racing, counts only crossings of the whole
 * band, and racers marked Ignore change state without being counted.
 */
using UnityEngine;
using System.Collections.Generic;
using MF1ServerOperations.Shared.Race;

/// <summary>
/// The boundaries are in metres. Overtaking multiplies them by the inverse centre-line length to
/// get normalised track units.
/// </summary>
[System.Serializable]
public class OvertakingConfiguration : ScriptableObject
{
    [SerializeField]
    public float BehindBoundry = 0.0004f;
    [SerializeField]
    public float AheadBoundry = 0.0004f;
}

public class Overtaking : RaceLogic 
{
    private OvertakingConfiguration m_config;
    /// <summary>
    /// Loaded from Resources on first access and cached. The assert fires if the asset cannot be
    /// loaded.
    /// </summary>
    private OvertakingConfiguration Config
    {
        get
        {
            if (m_config == null)
            {
                m_config = Resources.Load("Config/OvertakingConfiguration", typeof(OvertakingConfiguration)) as OvertakingConfiguration;
            }
            DebugUtils.Assert(m_config != null, "Can't get overtaking configuration object!");
            return m_config;
        }
    }

    private class OvertakeData
    {
		public enum OvertakeState
		{
			Behind,
			Centered,
			Ahead
		}

        public ClientRacer Racer;
        public OvertakeState State;
    }
	private List<OvertakeData> m_overtakeData = new List<OvertakeData>();

    /// <summary>
    /// Normalised units per metre: with a 2000 m centre line, a 10 m boundary becomes 10 / 2000 =
    /// 0.005 of a lap.
    /// </summary>
    private float m_metresToNormUnits = 1f;

    /// <summary>
    /// Must run before RaceStart, Update and OnDrawGizmos, which read the m_config and the
    /// conversion factor set here.
    /// </summary>
    public override void Initialise (ClientRaceDataProvider dataProvider)
	{
	    m_config = Config;
		dataProvider.LocalRacer.Overtakes = 0;
		dataProvider.LocalRacer.TimesOvertaken = 0;

		CarLap carLap = dataProvider.LocalRacer.User.CarPointer.GetComponent<CarLap>();
		m_metresToNormUnits = 1f / carLap.CenterLine.Length;
	}
	
	/// <summary>
	/// Only the counters are zeroed; RaceStart rebuilds the racer list.
	/// </summary>
	public override void RaceReset (ClientRaceDataProvider dataProvider)
	{
		dataProvider.LocalRacer.Overtakes = 0;
		dataProvider.LocalRacer.TimesOvertaken = 0;
	}
	
	public override void RaceStart (ClientRaceDataProvider dataProvider)
	{
	    // Ghost data is assigned at Race Start, so initialise corrected racer data here.
        ClientRacer racer = dataProvider.LocalRacer;
        if (dataProvider.GhostToFollow != 0 && dataProvider.LocalRacer.Ignore)
        {
            racer = dataProvider.ClientRacerMap[dataProvider.GhostToFollow];
        }

		float currentlapProgress = racer.CurrentLap + racer.LapProgress;
		m_overtakeData.Clear();

        float BoundryAhead = m_config.AheadBoundry * m_metresToNormUnits;
        float BoundryBehind = m_config.BehindBoundry * m_metresToNormUnits;
        
		foreach (ClientRacer r in dataProvider.ClientRacers) {
			// The local racer and the followed ghost are not tracked. Progress is lap plus lap
			// fraction, so 2 + 0.98 is behind 3 + 0.01, and anyone within the two boundaries
			// starts as Centered.
			if(r != dataProvider.LocalRacer && r.User.ActorNumber != dataProvider.GhostToFollow) {
				OvertakeData data = new OvertakeData();
				data.Racer = r;
				float racerProgress = r.CurrentLap + r.LapProgress;
				if(racerProgress > currentlapProgress + BoundryAhead) {
					// In front
					data.State = OvertakeData.OvertakeState.Ahead;
				}
				else if(racerProgress < currentlapProgress - BoundryBehind) {
					// Behind
					data.State = OvertakeData.OvertakeState.Behind;
				}
				else {
					// Centered
					data.State = OvertakeData.OvertakeState.Centered;
				}
				m_overtakeData.Add(data);
			}
		}
	}
	
	public override void Update (ClientRaceDataProvider dataProvider)
	{
        if (dataProvider.RaceState == Master.Operations.ERaceStates.Racing)
		{
            // Ghost data is assigned at Race Start, so use corrected racer data here.
            ClientRacer racer = dataProvider.LocalRacer;
            if (dataProvider.GhostToFollow != 0 && dataProvider.LocalRacer.Ignore)
            {
                racer = dataProvider.ClientRacerMap[dataProvider.GhostToFollow];
            }

            float currentlapProgress = racer.CurrentLap + racer.LapProgress;

            float BoundryAhead = m_config.AheadBoundry * m_metresToNormUnits;
            float BoundryBehind = m_config.BehindBoundry * m_metresToNormUnits;
            
            for (int i = 0; i < m_overtakeData.Count; ++i) {
				OvertakeData data = m_overtakeData[i];
				float racerProgress = data.Racer.CurrentLap + data.Racer.LapProgress;
				// Only a direct Behind-to-Ahead or Ahead-to-Behind change is counted, so a racer
				// must cross the whole band, and one level with the reference does not flip each
				// frame. A Centered racer that leaves the band is only reclassified.
				if(data.State == OvertakeData.OvertakeState.Behind) {
					if(racerProgress > currentlapProgress + BoundryAhead) {
						data.State = OvertakeData.OvertakeState.Ahead;
						// We have been overtaken, unless it's a ghost.
						if(!data.Racer.Ignore) {
							dataProvider.LocalRacer.TimesOvertaken++;
						}
					}
				}
				else if(data.State == OvertakeData.OvertakeState.Ahead) {
					if(racerProgress < currentlapProgress - BoundryBehind) {
						data.State = OvertakeData.OvertakeState.Behind;
						// We overtook, unless it's ghost.
						if(!data.Racer.Ignore) {
							dataProvider.LocalRacer.Overtakes++;
						}
					}
				}
				else {
					if(racerProgress > currentlapProgress + BoundryAhead) {
						data.State = OvertakeData.OvertakeState.Ahead;
					}
					else if(racerProgress < currentlapProgress - BoundryBehind) {
						data.State = OvertakeData.OvertakeState.Behind;
					}
				}
			}
        }
	}
	
	public override void OnGUI(ClientRaceDataProvider dataProvider)
	{
		GUILayout.BeginVertical();
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical("box");
		GUILayout.Label("Overtakes: " + dataProvider.LocalRacer.Overtakes);
		GUILayout.Label("Times Overtaken: " + dataProvider.LocalRacer.TimesOvertaken);
		GUILayout.EndVertical();
		GUILayout.EndVertical();
	}
	
	/// <summary>
	/// Draws two cyan lines at the behind and ahead boundaries around the local racer, each
	/// reaching 10 units either side of the centre line.
	/// </summary>
	public override void OnDrawGizmos(RaceLogic.ClientRaceDataProvider dataProvider)
	{
		if(dataProvider.LocalRacer.User.CarPointer != null)
		{
            float BoundryAhead = m_config.AheadBoundry * m_metresToNormUnits;
            float BoundryBehind = m_config.BehindBoundry * m_metresToNormUnits;

			CarLap carLap = dataProvider.LocalRacer.User.CarPointer.GetComponent<CarLap>();
			WaypointController waypoints = carLap.Waypoints;
				Vector3 furthestBehindPoint = waypoints.CenterLine.GetPointByNormalizedDistance(dataProvider.LocalRacer.NormalisedTrackPosition - BoundryBehind);
				Vector3 furthestInFrontPoint = waypoints.CenterLine.GetPointByNormalizedDistance(dataProvider.LocalRacer.NormalisedTrackPosition + BoundryAhead);
				Vector3 perpendicular = Vector3.Cross((furthestInFrontPoint - furthestBehindPoint).normalized, Vector3.up) * 10f;
				
				Gizmos.color = Color.cyan;
				Gizmos.DrawLine(furthestBehindPoint - perpendicular, furthestBehindPoint + perpendicular);
				Gizmos.DrawLine(furthestInFrontPoint - perpendicular, furthestInFrontPoint + perpendicular);
		}
	}
}
