/*
 * Holds, as inspector data, a set of ambience clips, the mixer group whose volume scales them, and
 * the pitch range that Legacy_AmbiencePlayer draws from for each clip.
 */
using UnityEngine;

public class Legacy_AmbienceBank : MonoBehaviour
{
	[SerializeField]
	private AudioClip[] m_bankSounds = null;
	[SerializeField]
	private float m_pitchLowerBound = 1.0f;
	[SerializeField]
	private float m_pitchUpperBound = 1.0f;

	[SerializeField]
	private AudioGroup m_group;

	public AudioClip[] BankSounds
	{
		get { return m_bankSounds; }
	}

	public AudioGroup RelatedGroup
	{
		get { return m_group; }
	}

	public float PitchLowerBound
	{
		get { return m_pitchLowerBound; }
	}

	public float PitchUpperBound
	{
		get { return m_pitchUpperBound; }
	}
}
