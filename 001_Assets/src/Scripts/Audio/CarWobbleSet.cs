/*
 * A serialisable set of seven per-gear wobble definitions stored under a key. CarExhaust picks the
 * definition for the gear just entered and reads its curve and factors to shape the engine sound
 * for one second after an upshift.
 */
using System;
using UnityEngine;

[Serializable]
public class CarWobbleSet
{
	[Serializable]
	public class WobbleDefinition
	{
		/// <summary>
		/// The default curve is flat at 1, so an untouched definition leaves pitch and volume
		/// unchanged whatever the factors are.
		/// </summary>
		[SerializeField]
		private AnimationCurve m_curve = new AnimationCurve(new Keyframe(0,1), new Keyframe(1,1) );
		/// <summary>
		/// The factors scale the curve's deviation from 1. A factor of 0 removes the effect on that
		/// property, and values above 1 exaggerate it.
		/// </summary>
		[SerializeField]
		private float m_volumeFactor = 1.0f;
		[SerializeField]
		private float m_pitchFactor = 1.0f;
		/// <summary>
		/// Multiplies elapsed seconds before the curve is read, so with a value of 2 the curve's
		/// first unit of time passes in half a second.
		/// </summary>
		[SerializeField]
		private float m_timeFactor = 1.0f;

		public AnimationCurve Curve
		{
			get { return m_curve; }
		}

		public float VolumeFactor
		{
			get { return m_volumeFactor; }
		}

		public float PitchFactor
		{
			get { return m_pitchFactor; }
		}

		public float TimeFactor
		{
			get { return m_timeFactor; }
		}
	}

	[SerializeField]
	private CarWobblesSetKey m_key;
	
	[SerializeField]
	private WobbleDefinition m_gearOneWobble;
	[SerializeField]
	private WobbleDefinition m_gearTwoWobble;
	[SerializeField]
	private WobbleDefinition m_gearThreeWobble;
	[SerializeField]
	private WobbleDefinition m_gearFourWobble;
	[SerializeField]
	private WobbleDefinition m_gearFiveWobble;
    [SerializeField]
    private WobbleDefinition m_gearSixWobble;
    [SerializeField]
    private WobbleDefinition m_gearSevenWobble;

	public CarWobblesSetKey Key { get { return m_key; } }

    public WobbleDefinition this[int key]
    {
        get
        {
            // Index 0 is gear one and index 6 is gear seven. Any other index raises an assertion
            // and returns null.
            switch (key)
            {
                case 0: return m_gearOneWobble;
                case 1: return m_gearTwoWobble;
                case 2: return m_gearThreeWobble;
                case 3: return m_gearFourWobble;
                case 4: return m_gearFiveWobble;
                case 5: return m_gearSixWobble;
                case 6: return m_gearSevenWobble;
                default:
                    DebugUtils.Assert(string.Format("No wobble exists with the index {0}", key));
                    return null;
            }
        }
    }
}
