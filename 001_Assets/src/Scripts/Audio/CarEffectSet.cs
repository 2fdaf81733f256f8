/*
 * A serialisable set of seven gear-change clips stored under a key. CarEffectSetsManager looks
 * sets up by key, and CarExhaust indexes them with a gear number minus one.
 */
using System;
using UnityEngine;

[Serializable]
public class CarEffectSet
{
	[SerializeField]
	private CarEffectSetKey m_key;
	
	[SerializeField]
	private AudioClip m_gearOneClip;
	[SerializeField]
	private AudioClip m_gearTwoClip;
	[SerializeField]
	private AudioClip m_gearThreeClip;
	[SerializeField]
	private AudioClip m_gearFourClip;
	[SerializeField]
	private AudioClip m_gearFiveClip;
    [SerializeField]
    private AudioClip m_gearSixClip;
    [SerializeField]
    private AudioClip m_gearSevenClip;

    public CarEffectSetKey Key { get { return m_key; } }

    public AudioClip this[int key]
    {
        get
        {
            // Index 0 is gear one and index 6 is gear seven. Any other index raises an assertion
            // and returns null.
            switch( key )
            {
                case 0: return m_gearOneClip;
                case 1: return m_gearTwoClip;
                case 2: return m_gearThreeClip;
                case 3: return m_gearFourClip;
                case 4: return m_gearFiveClip;
                case 5: return m_gearSixClip;
                case 6: return m_gearSevenClip;
                default:
                    DebugUtils.Assert(string.Format("No clip exists with the index {0}", key));
                    return null;
            }
        }
    }
}
