using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Mixes the game's own audio sources: a volume per AudioGroup, scaled by the volumes of its parent groups. When the
/// Fabric mixer presets change, the volumes move over to the active presets (the latest holding a group wins); with no
/// Fabric mixer there is no preset.
/// </summary>
public class AudioMixer : MonoBehaviour
{
	[SerializeField]
	private List<AudioGroupAndVolume> m_groupVolumes = new List<AudioGroupAndVolume>();
	[SerializeField]
	private List<AudioGroupMapping> m_groupMappings = new List<AudioGroupMapping>();
	[SerializeField]
	private List<AudioMixerPreset> m_presets = new List<AudioMixerPreset>();
	[SerializeField]
	private float m_transitionTime = 1.0f;

	private List<AudioGroupAndVolume> m_volumes = new List<AudioGroupAndVolume>();
	private List<string> m_activePresets = new List<string>();
	private AudioMixerTransition m_transition;

	public event Action<AudioGroup, float> MixerGroupVolumeChanged;

	public void Awake()
	{
		m_volumes = Copy(m_groupVolumes);
	}

	public void Update()
	{
		Fabric.DynamicMixer fabricMixer = Fabric.GetDynamicMixer.Instance();
		if (fabricMixer == null && m_activePresets.Count > 0)
		{
			// with no mixer (the race's went with it) there is no preset: the groups' own volumes, at once
			m_activePresets.Clear();
			m_transition = null;
			SetVolumes(m_groupVolumes);
		}
		else if (fabricMixer != null && !fabricMixer.Presets.SequenceEqual(m_activePresets))
		{
			m_activePresets = new List<string>(fabricMixer.Presets);
			StartTransition();
		}

		if (m_transition != null)
		{
			bool finished = m_transition.ApplyTransition();
			SetVolumes(m_transition.CurrentVolumes);
			if (finished)
			{
				m_transition = null;
			}
		}
	}

	private void SetVolumes(List<AudioGroupAndVolume> volumes)
	{
		foreach (AudioGroupAndVolume current in volumes)
		{
			AudioGroupAndVolume agv = m_volumes.Find(v => v.Group == current.Group);
			if (agv.Volume != current.Volume)
			{
				agv.Volume = current.Volume;
				if (MixerGroupVolumeChanged != null)
				{
					MixerGroupVolumeChanged(agv.Group, GetGroupVolume(agv.Group));
				}
			}
		}
	}

	public float GetGroupVolume(AudioGroup group)
	{
		float volume = 1.0f;
		for (AudioGroup? g = group; g.HasValue; g = GetParent(g.Value))
		{
			AudioGroupAndVolume agv = m_volumes.Find(v => v.Group == g.Value);
			volume *= agv != null ? agv.Volume : 1.0f;
		}
		return volume;
	}

	/// <summary>
	/// True for the same group, or where one group is a parent (at any depth) of the other.
	/// </summary>
	public bool IsGroupRelated(AudioGroup first, AudioGroup second)
	{
		return IsWithin(first, second) || IsWithin(second, first);
	}

	private bool IsWithin(AudioGroup group, AudioGroup ancestor)
	{
		for (AudioGroup? g = group; g.HasValue; g = GetParent(g.Value))
		{
			if (g.Value == ancestor)
			{
				return true;
			}
		}
		return false;
	}

	private AudioGroup? GetParent(AudioGroup group)
	{
		AudioGroupMapping mapping = m_groupMappings.Find(m => m.Child == group);
		return mapping != null ? mapping.Parent : (AudioGroup?)null;
	}

	private void StartTransition()
	{
		List<AudioGroupAndVolume> targets = Copy(m_groupVolumes);
		foreach (string name in m_activePresets)
		{
			AudioMixerPreset preset = m_presets.Find(p => p.Name == name);
			foreach (AudioGroupAndVolume inPreset in preset != null ? preset.VolumesByGroup : new List<AudioGroupAndVolume>())
			{
				targets.Find(t => t.Group == inPreset.Group).Volume = inPreset.Volume;
			}
		}
		AudioMixerPreset latest = m_presets.Find(p => p.Name == m_activePresets.LastOrDefault());
		m_transition = new AudioMixerTransition(Copy(m_volumes), targets, latest, m_transitionTime);
	}

	private static List<AudioGroupAndVolume> Copy(List<AudioGroupAndVolume> volumes)
	{
		return volumes.Select(v => new AudioGroupAndVolume { Group = v.Group, Volume = v.Volume }).ToList();
	}
}
