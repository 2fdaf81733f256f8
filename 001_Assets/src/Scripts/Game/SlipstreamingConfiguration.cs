/*
 * Tuning asset for slipstream detection. The inspector edits plain values such as distances in
 * units and angles in degrees. The properties return cached squared distances and speeds, and
 * cosines of half-angles, which are recomputed only when the edited field has changed since the
 * last read.
 */
using UnityEngine;

public class SlipstreamingConfiguration : ScriptableObject
{
	[System.Serializable]
	public class DotAngle
	{
		private float m_dotAngle;
		private float m_dotValue=1f;
		
		[SerializeField]
		public float Angle=5f;
		
		public float Dot
		{
			get
			{
				// Dot is the cosine of half of Angle, so Angle is the full width of the cone. The
				// default of 5 gives cos(2.5°) ≈ 0.99905. When Angle is 0, the starting cache of 0
				// and 1 already equals cos(0), so nothing is recomputed.
				if (m_dotAngle != Angle)
				{
					m_dotAngle = Angle/2f;
					m_dotValue = Mathf.Cos(m_dotAngle * Mathf.Deg2Rad);
					m_dotAngle = Angle;			
				}
				
				return m_dotValue;
			}
		}
	}
	
	public DotAngle VelocityAngleRange;
	public DotAngle BackAngle;
	public DotAngle FrontAngle;

	public float MaxDistance=20f;
	private float m_maxDistance = 20f;
	private float m_maxDistance2 = 400f;
	
	public float MinimumDistance=2f;
	/// <summary>
	/// The cache starts at 20 and 400, which differ from the default of 2, so the first read
	/// recomputes the value to 4.
	/// </summary>
	private float m_minDistance = 20f;
	private float m_minDistance2 = 400f;

	public float WatchdogTimeout=0.2f;
	
	public float MinimumVelocity=5f;
	/// <summary>
	/// Starts in step with the default speed of 5, whose square is 25.
	/// </summary>
	private float m_minVelocity = 5f;
	private float m_minVelocity2 = 25f;
	
	public float ForwardPositionOffset = 5f;
	public float BackPositionOffset=25f;
	
	public float MaxDistance2
	{
		get
		{
			if (m_maxDistance != MaxDistance)
			{
				m_maxDistance = MaxDistance;
				m_maxDistance2 = m_maxDistance*m_maxDistance;				
			}
			
			return m_maxDistance2;
		}
	}
	
	public float MinDistance2
	{
		get
		{
			if (m_minDistance != MinimumDistance)
			{
				m_minDistance = MinimumDistance;
				m_minDistance2 = m_minDistance*m_minDistance;				
			}
			
			return m_minDistance2;
		}
	}
	
	public float MinVelocity2
	{
		get
		{
			if (m_minVelocity != MinimumVelocity)
			{
				m_minVelocity = MinimumVelocity;
				m_minVelocity2 = m_minVelocity*m_minVelocity;				
			}
			
			return m_minVelocity2;
		}
	}
}
