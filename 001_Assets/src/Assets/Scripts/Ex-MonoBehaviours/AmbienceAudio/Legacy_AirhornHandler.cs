/*
 * Plays random airhorn blasts across a list of sources, each horn keeping its own cooldown drawn
 * from a frequency that rises with excitement. Activate builds the horn entries with starting
 * cooldowns. UpdateAirhorns counts them down each frame. When a horn expires, it points the
 * inherited m_audioSource at that horn's source, sets the control variable and plays through the
 * base class. If the base frequency has risen by more than 2% of the min-max range since the last
 * update, fresh cooldowns may cut the current ones short.
 */
using UnityEngine;
using System.Collections.Generic;

public class Legacy_AirhornHandler : ControlledAudioSource
{
	[SerializeField]
	private float m_minFrequency = 3.0f;
	[SerializeField]
	private float m_maxFrequency = 7.0f;
	[SerializeField]
	private float m_frequencyVariance = 0.5f;

	float m_lastBaseFrequency = 0.0f;
	bool m_active = false;

	List<AirhornWithCooldown> m_activeHorns = new List<AirhornWithCooldown>();

	public void Activate( List<AudioSource> sources, float excitementLevel )
	{
		m_active = true;

		m_activeHorns.Clear();

		foreach (AudioSource source in sources)
		{
			AirhornWithCooldown horn = new AirhornWithCooldown();

			horn.Source = source;

			float frequency = GenerateFrequency( excitementLevel );
			if (Mathf.Abs( frequency ) > float.Epsilon)
			{
				horn.Cooldown = 1.0f / frequency;
			}
			else
			{
				horn.Cooldown = 0.0f;
			}

			m_activeHorns.Add( horn );
		}
	}

	public void Deactivate()
	{
		m_active = false;
	}

	/// <summary>
	/// With min 3, max 7, variance 0.5 and excitement 0.5, the base is 5 and the result is random
	/// in [4.5, 5.5]. The lower bound is floored at zero, and only a near-zero draw returns 0.
	/// </summary>
	private float GenerateFrequency( float excitementLevel )
	{
		float baseFrequency = Mathf.Lerp( m_minFrequency, m_maxFrequency, excitementLevel );
		baseFrequency = Random.Range( Mathf.Max( baseFrequency - m_frequencyVariance, 0.0f ), baseFrequency + m_frequencyVariance );

		if (Mathf.Abs( baseFrequency ) <= float.Epsilon)
		{
			return 0.0f;
		}

		return baseFrequency;
	}

	public void UpdateAirhorns( float excitementLevel )
	{
		if (m_active)
		{
			float baseFrequency = Mathf.Lerp( m_minFrequency, m_maxFrequency, excitementLevel );
			// With range 4 the margin is 0.08, so the new base must exceed the previous update's
			// base by more than 0.08.
			bool recalculateCooldowns = baseFrequency - (m_maxFrequency - m_minFrequency) * 0.02f > m_lastBaseFrequency && baseFrequency > 0.0f;

			for (int i = 0; i < m_activeHorns.Count; ++i)
			{
				AirhornWithCooldown horn = m_activeHorns[i];

				if (recalculateCooldowns)
				{
					// A zero frequency gives an infinite cooldown, which fails the comparison
					// below and leaves the horn's cooldown unchanged.
					float cooldown = 1.0f / GenerateFrequency(excitementLevel);

					// Recalculation can only shorten a cooldown, never lengthen it.
					if (cooldown < horn.Cooldown)
					{
						horn.Cooldown = cooldown;
					}
				}

				horn.Cooldown -= Time.deltaTime;

				if (horn.Cooldown <= 0.0f)
				{
					float frequency = GenerateFrequency( excitementLevel );

					if ( Mathf.Abs(frequency) <= float.Epsilon )
					{
						// Returns from the whole method, so the remaining horns and the
						// m_lastBaseFrequency update are skipped this frame.
						return;
					}

					horn.Cooldown = 1.0f / frequency;
					
					m_controlVariable = excitementLevel;

					// Every horn shares the single inherited source slot, so it is re-pointed
					// before each SetAudioSourceProperties and Play.
					m_audioSource = horn.Source;

					SetAudioSourceProperties();

					Play();
				}
			}

			m_lastBaseFrequency = baseFrequency;
		}
	}

	class AirhornWithCooldown
	{
		public float Cooldown { get; set; }
		public AudioSource Source { get; set; }
	}
}
