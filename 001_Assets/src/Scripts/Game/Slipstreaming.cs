/*
 * Each frame, decides whether the local racer is in another racer's slipstream. The other car must
 * be moving fast enough, lie within a distance band, and have the local car behind it inside both
 * a front cone and a back cone, with both cars heading in similar directions. A match sets the
 * local racer's Slipstreaming timer to WatchdogTimeout. Each frame the timer is reduced by
 * deltaTime while it is positive, so the effect lasts about that long after the last match.
 * currentData holds the values computed for the racer examined most recently.
 */
using UnityEngine;

public class Slipstreaming : RaceLogic
{
	private SlipstreamingConfiguration m_config;
	
	private struct GizmoData
	{
		public Vector3	FrontPosition;
		public Vector3	BackPosition;
		public Vector3	CarPosition;
		public Vector3	DistanceVector;
		public Vector3	Forward;
		public Vector3	VelocityVector;
		public Vector3	LocalVelocityVector;
		public bool		isActive;
		public bool		isInRange;
	}
	private GizmoData currentData = new GizmoData();
	
	private SlipstreamingConfiguration Config
	{
		get
		{
			if (m_config == null)
			{
				// Loaded from Resources on first use and then cached in m_config for later frames.
				m_config = Resources.Load("Config/SlipstreamingConfiguration", typeof(SlipstreamingConfiguration)) as SlipstreamingConfiguration;
			}
			return m_config;
		}
	}
	
	public override void Update(ClientRaceDataProvider dataProvider)
	{
		ClientRacer localRacer = dataProvider.LocalRacer;
		if (localRacer != null)
		{
			currentData.LocalVelocityVector = localRacer.Velocity.normalized;
		
			// Update watchdog timer
			if (localRacer.Slipstreaming > 0)
			{
				// Decremented only while positive, so it can end slightly below zero and then
				// stays there until the next match.
				localRacer.Slipstreaming -= Time.deltaTime;
			}
		
			// Check for any cars ahead within a cone
			foreach(ClientRacer racer in dataProvider.ClientRacers)
			{
				// Reset for every racer, so the flags describe only the last racer examined.
				currentData.isActive = false;
				currentData.isInRange = false;
				
				// Has to be within a reasonable minimum velocity
				if (racer == localRacer || racer.Ignore || racer.Velocity.sqrMagnitude < Config.MinVelocity2)
				{
					continue;
				}
				
				currentData.CarPosition = racer.Position;
				// Points from the other car to the local car, so its length is the gap between the
				// two cars.
				currentData.DistanceVector = localRacer.Position - racer.Position;

				// Is it within a given distance
				if (currentData.DistanceVector.sqrMagnitude < Config.MaxDistance2 &&
					currentData.DistanceVector.sqrMagnitude > Config.MinDistance2)
				{
					currentData.isInRange = true;
					currentData.VelocityVector = racer.Velocity.normalized;
					float velocityDot = Vector3.Dot(currentData.VelocityVector, currentData.LocalVelocityVector);
					
					currentData.Forward = (racer.Rotation * Vector3.forward).normalized;
					currentData.FrontPosition = racer.Position + currentData.Forward * Config.ForwardPositionOffset;
					currentData.BackPosition = racer.Position + currentData.Forward * -1 * Config.BackPositionOffset;
					// Each value is the cosine between the other car's forward direction and a
					// line that runs through the local car. One line goes from the local car to a
					// point ahead of the other car, the other from a point behind it to the local
					// car. Comparing the values with Dot limits the local car to a cone at each
					// end.
					float dotFront = Vector3.Dot(currentData.Forward, (currentData.FrontPosition-localRacer.Position).normalized);
					float dotBack = Vector3.Dot(currentData.Forward, (localRacer.Position-currentData.BackPosition).normalized);
					
					// A negative value means the local car is behind the other car relative to the
					// other car's facing direction.
					float dot = Vector3.Dot(currentData.Forward, currentData.DistanceVector.normalized);
	
					if (dot < 0 && dotFront > Config.FrontAngle.Dot && dotBack > Config.BackAngle.Dot && velocityDot > Config.VelocityAngleRange.Dot)
					{
						// Shove into slipstream state
						localRacer.Slipstreaming = Config.WatchdogTimeout;
						currentData.isActive = true;
						// Stops at the first match, so only one racer needs to qualify in each
						// frame.
						break;
					}
				}
			}
		}
	}
}
