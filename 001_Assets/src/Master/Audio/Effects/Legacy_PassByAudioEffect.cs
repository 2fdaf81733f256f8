/*
 * Plays a random clip when a car enters the effect's box, provided the car's speed lies in a
 * configured range. Start creates a child audio source. On each entry, the source moves to the box
 * point nearest the car. When the speed range is non-empty, volume and pitch scale with where the
 * speed falls in it. While the clip plays, Update keeps the volume in step with the mixer group.
 */
using UnityEngine;
using System.Collections.Generic;

public class Legacy_PassByAudioEffect : AudioEffect
{
    [SerializeField, HideInInspector]
    protected float m_minSpeedMPH = 0;
    
    public float MinSpeedMPH { get { return m_minSpeedMPH; } set { m_minSpeedMPH = value; } }
    
    [SerializeField, HideInInspector]
    protected float m_maxSpeedMPH = 0;
    
    public float MaxSpeedMPH { get { return m_maxSpeedMPH; } set { m_maxSpeedMPH = value; } }
    
    [SerializeField]
    protected List<AudioClip> m_audioClips = new List<AudioClip>();
    
    [SerializeField, HideInInspector]
    protected float m_minPitch = 1.0f;
    
    public float MinPitch { get { return m_minPitch; } set { m_minPitch = value; } }
    
    [SerializeField, HideInInspector]
    protected float m_maxPitch = 1.0f;
    
    public float MaxPitch { get { return m_maxPitch; } set { m_maxPitch = value; } }

    [SerializeField, HideInInspector]
    protected float m_minVolume = 1.0f;

    public float MinVolume { get { return m_minVolume; } set { m_minVolume = value; } }

    [SerializeField, HideInInspector]
    protected float m_maxVolume = 1.0f;

    public float MaxVolume { get { return m_maxVolume; } set { m_maxVolume = value; } }

    protected AudioSource m_source;
    protected float m_volumeMult;

    #region code

    public void Start()
    {
        InitialiseEffect();
        
        GameObject newSource = new GameObject("AudioSource");
        newSource.transform.parent = transform;
        newSource.transform.localPosition = Vector3.zero;
        m_source = newSource.AddComponent<AudioSource>();
        PropagatePropertiesToAudioSource (m_source);
        m_source.loop = false;
    }

    public override void NotifyCarEntered(CarPhysicsNew car, Vector3 velocity)
    {
        // Uses the absolute value so a car reversing at speed also passes the range check.
        float carSpeed = Mathf.Abs(car.Metrics.SpeedMPH);
        
        if( m_audioClips.Count > 0 && carSpeed >= m_minSpeedMPH && carSpeed <= m_maxSpeedMPH )
        {
            m_source.transform.position = m_box.GetNearestPointInBounds(car.transform.position);
            m_source.clip = m_audioClips[Random.Range(0, m_audioClips.Count)];

            PropagatePropertiesToAudioSource(m_source);

            // Used as is when min and max speed are equal, since the interpolation below would
            // divide by zero.
            m_volumeMult = m_volume;

            if (m_minSpeedMPH != m_maxSpeedMPH)
            {
                // Example: a range of 20 to 60 mph at 40 mph gives alpha 0.5; with volumes 0.2 to
                // 1.0 the base volume is 0.6.
                float alpha = Mathf.Clamp01((car.Metrics.SpeedMPH - m_minSpeedMPH) / (m_maxSpeedMPH - m_minSpeedMPH));

                m_volumeMult = (m_maxVolume - m_minVolume) * alpha + m_minVolume;
                m_source.volume = m_volumeMult * (s_mixer != null ? s_mixer.GetGroupVolume(m_audioGroup) : 1.0f);
                // Random variance is added after interpolation, and the result is held between 0
                // and 3.
                m_source.pitch = Mathf.Clamp((m_maxPitch - m_minPitch) * alpha + m_minPitch + m_pitchVariance * Random.Range(-1.0f, 1.0f), 0.0f, 3.0f);
            }
            
            m_source.Play();
        }
    }

    public override void NotifyCarExited(CarPhysicsNew car, Vector3 velocity)
    {

    }

    public void Update()
    {
        if (m_source.isPlaying)
        {
            // Re-applied each frame so changes to the group volume affect a clip that is already
            // playing.
            m_source.volume = m_volumeMult * (s_mixer != null ? s_mixer.GetGroupVolume(m_audioGroup) : 1.0f);
        }
    }

    #endregion
}
