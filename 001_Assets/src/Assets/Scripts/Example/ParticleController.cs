/*
 * Turns a ParticleSystem's emission on when activated. On deactivation it turns emission off only
 * for looping systems.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleController : MonoBehaviour, IVFX
{
    ParticleSystem m_particleSystem;

    public ParticleController()
    {

    }

    void IVFX.Activate()
    {
        gameObject.SetActive(true);
        m_particleSystem.enableEmission = true;
    }

    /// <summary>
    /// Non-looping systems are left alone, and the immediate flag is not read.
    /// </summary>
    void IVFX.Deactivate(bool immediate)
    {
        if (m_particleSystem.loop)
        {
            m_particleSystem.enableEmission = false;
        }
    }

	// Use this for initialization
	void Awake()
    {
        m_particleSystem = GetComponent<ParticleSystem>();
	}
}
