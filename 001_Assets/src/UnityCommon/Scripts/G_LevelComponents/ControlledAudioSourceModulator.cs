/*
 * Supplies volume and pitch multipliers from two curves sampled at elapsed time over m_length.
 * Progress advances only while started and only when UpdateProgress is called; StopModulation
 * rewinds it.
 */
using UnityEngine;

[System.Serializable]
public class ControlledAudioSourceModulator
{
	#region Variables

	[SerializeField] private AnimationCurve m_volumeCurve = null;
	[SerializeField] private AnimationCurve m_pitchCurve = null;
	[SerializeField] private float m_length = 1.0f;
	private bool m_started = false;
	private float m_progress = 0.0f;

	#endregion

	#region Properties

	public bool Running
	{
		get { return m_started; }
	}

	#endregion

	#region Methods

	public void UpdateProgress()
	{
		if(m_started)
		{
			m_progress += Time.deltaTime;
		}
	}

	public void StartModulation()
	{
		m_started = true;
	}

	public void StopModulation()
	{
		m_started = false;
		m_progress = 0.0f;
	}

	public void GetValues(out float volume, out float pitch)
	{
		volume = 1.0f;
		pitch = 1.0f;

		if(m_started)
		{
			// Normalised and clamped, so with length 2, 0.5 seconds samples 0.25 and anything past
			// 2 samples 1; a non-positive length samples raw seconds. Missing or empty curves
			// leave 1.
			float position = m_length > 0.0f ? Mathf.Clamp01(m_progress / m_length) : m_progress;

			if(m_volumeCurve != null && m_volumeCurve.length > 0)
			{
				volume = m_volumeCurve.Evaluate(position);
			}
			if(m_pitchCurve != null && m_pitchCurve.length > 0)
			{
				pitch = m_pitchCurve.Evaluate(position);
			}
		}
	}

	#endregion
}
