using System.Xml.Serialization;
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class AudioGroupMapping
{
    public AudioGroup Child;
    public AudioGroup Parent;

    /// <summary>
    /// Parameterless constructor, as XML serialization requires.
    /// </summary>
    public AudioGroupMapping()
    {

    }

    public AudioGroupMapping(AudioGroup child, AudioGroup parent)
    {
        this.Parent = parent;
        this.Child = child;
    }
}
/// <summary>
/// Encapsulates the volume of a particular Fabric bus, and a flag storing whether it has been muted
/// achieve a volume of zero.
/// </summary>
[Serializable]
public class AudioGroupAndVolume
{
    public AudioGroup Group;
    public float Volume;
    /// <summary>
    /// Excluded from XML, so a deserialized entry always starts unmuted and marked present in its
    /// preset.
    /// </summary>
    [XmlIgnore]
    public bool Muted = false;
    [XmlIgnore]
    public bool PresentInPreset = true;
}

/// <summary>
/// Describes an overall mixer preset used for muting, or dialog etc. This includes the game volume settings as well.
/// </summary>
[Serializable]
public class AudioMixerPreset
{
    [SerializeField]
    private string m_name;
    [SerializeField]
    private List<AudioGroupAndVolume> m_volumesByGroup;

    /// <summary>
    /// Entries follow the dictionary's key order, one per group.
    /// </summary>
    public AudioMixerPreset(string name, Dictionary<AudioGroup, float> volumeLevels) : this()
    {
        m_name = name;
        foreach (var group in volumeLevels.Keys)
        {
            m_volumesByGroup.Add(new AudioGroupAndVolume { Group = group, Volume = volumeLevels[group] });
        }
    }

    /// <summary>
    /// Ensures the list is never null, including on XML deserialization, which uses this
    /// constructor.
    /// </summary>
    public AudioMixerPreset()
    {
        m_volumesByGroup = new List<AudioGroupAndVolume>();
    }

    public string Name { get { return m_name; } set { m_name = value; } }

    public List<AudioGroupAndVolume> VolumesByGroup { get { return m_volumesByGroup; } }
}

/// <summary>
/// Encapsulates a particular transition from one mixer preset to another,
/// over a given time period, using linear interpolation
/// </summary>
public class AudioMixerTransition
{
    readonly List<AudioGroupAndVolume> m_startingVolumes;
    readonly List<AudioGroupAndVolume> m_targetVolumes;
    readonly AudioMixerPreset m_targetPreset;
    readonly float m_timeToTake;
    readonly float m_timeTransitionStarted;

    float m_timeTaken;
    List<AudioGroupAndVolume> m_currentVolumes;

    public AudioMixerTransition(List<AudioGroupAndVolume> startingVolumes, List<AudioGroupAndVolume> targetVolumes,
        AudioMixerPreset targetPreset, float timeToTake)
    {
        // A mismatch is only logged. ApplyTransition still looks up every starting group in the
        // target list, so each group needs an entry there.
        if (startingVolumes.Count != targetVolumes.Count)
        {
            DebugUtils.LogDebug("Starting volumes has a different number of entries to target volumes");
        }

        this.m_targetPreset = targetPreset;
        // Copies the lists, but the entries inside are still shared with the caller.
        this.m_startingVolumes = new List<AudioGroupAndVolume>(startingVolumes);
        this.m_targetVolumes = new List<AudioGroupAndVolume>(targetVolumes);
        this.m_timeToTake = timeToTake;
        this.m_currentVolumes = new List<AudioGroupAndVolume>();

        // the current volumes shouldn't be linked to the target or starting volumes
        foreach (AudioGroupAndVolume s in m_startingVolumes)
        {
            // Fresh entries, so writing lerped volumes never changes the starting or target
            // entries.
            m_currentVolumes.Add(new AudioGroupAndVolume { Group = s.Group, Volume = s.Volume, Muted = s.Muted });
        }

        // Real time is used, so the transition keeps running when Time.timeScale is 0.
        m_timeTransitionStarted = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Gets the target preset for this transition
    /// </summary>
    /// <value>The target preset.</value>
    public AudioMixerPreset TargetPreset { get { return m_targetPreset; } }

    /// <summary>
    /// Gets the list of current volume levels
    /// </summary>
    /// <value>The current volumes.</value>
    public List<AudioGroupAndVolume> CurrentVolumes { get { return m_currentVolumes; } }

    /// <summary>
    /// Lerps the current volume between the starting and target volumes
    /// </summary>
    /// <returns>True if the transition has completed</returns>
    public bool ApplyTransition()
    {
        m_timeTaken = (Time.realtimeSinceStartup - m_timeTransitionStarted);

        foreach (AudioGroupAndVolume startAGV in this.m_startingVolumes)
        {
            AudioGroupAndVolume targetAGV = this.m_targetVolumes.FirstOrDefault(agv => agv.Group == startAGV.Group);

            // Mathf.Lerp clamps t to [0,1]. For example, starting at 1.0 with a target of 0.2,
            // after 0.5s of a 2s transition t is 0.25 and the volume is 0.8. A muted side counts
            // as volume 0.
            float t = m_timeTaken / m_timeToTake;
            float lerpedVol = Mathf.Lerp(startAGV.Muted ? 0 : startAGV.Volume, targetAGV.Muted ? 0 : targetAGV.Volume, t);
            AudioGroupAndVolume currentVolAGV = m_currentVolumes.FirstOrDefault(agv => agv.Group == startAGV.Group);
            currentVolAGV.Volume = lerpedVol;
        }

        // Once the elapsed time reaches the duration, the clamped lerp has already written the
        // target volumes, so returning true leaves the final values in place.
        if (m_timeTaken >= m_timeToTake)
        {
            return true;
        }

        return false;
    }
}
