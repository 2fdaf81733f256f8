/*
 * A trigger zone that tells the scene's CarControl when the car's collider enters or leaves it,
 * passing the zone's assist type and speed threshold in km/h. The car and its collider are found
 * lazily and shared by every zone through static fields.
 */
using UnityEngine;

public class SpeedAssistZone : MonoBehaviour
{
    protected static CarControl s_carControl;
    protected static Collider s_carCollider = null;

    [SerializeField]
    float m_actAboveSpeedMPH;
    [SerializeField]
    float m_actAboveSpeedKMH;

    public enum SpeedAssistTypes
    {
        BrakeThenCoast,
        CoastOnly,
        BrakeOnce
    };
    [SerializeField]
    SpeedAssistTypes m_actionType;

    void Start()
    {
        // A km/h value of 0 means unset, so it is derived from mph; for example, 50 mph gives 80
        // km/h.
        if (m_actAboveSpeedKMH == 0)
        {
            m_actAboveSpeedKMH = m_actAboveSpeedMPH * 1.6f;
        }
    }

    void Update()
    {
        // Retried every frame until a collider is found, so zones keep searching while no
        // CarControl or no child named Colliders/Collider exists.
        if (s_carCollider == null)
        {
            s_carControl = (CarControl)FindObjectOfType(typeof(CarControl));
            if (s_carControl != null)
            {
                Transform carCollider = s_carControl.transform.Find("Colliders/Collider");
                if (carCollider != null)
                {
                    s_carCollider = (Collider)carCollider.GetComponent(typeof(Collider));

                    if (s_carCollider == null && !s_warnedOfMissingCarCollider)
                    {
                        Debug.LogError("No car collider object found named");
                        s_warnedOfMissingCarCollider = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Static, so the missing-collider error is logged once across all zones.
    /// </summary>
    static bool s_warnedOfMissingCarCollider = false;
    void OnTriggerEnter(Collider other)
    {
        if (other == s_carCollider)
        {
            s_carControl.EnterAssistZone(this.gameObject, m_actionType, m_actAboveSpeedKMH);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other == s_carCollider)
        {
            s_carControl.ExitAssistZone(this.gameObject);
        }
    }
}
