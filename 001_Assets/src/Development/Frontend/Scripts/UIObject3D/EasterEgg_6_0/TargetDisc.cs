/*
 * Shows a target disc with three stars. The Set methods activate all three stars, give the earned
 * ones the enabled material and the rest the disabled one. Start sets render queues on the circle
 * and star materials. LateUpdate waits for a CarCamera to exist, then turns the circle every frame
 * to face it around the vertical axis only.
 */
using UnityEngine;

public class TargetDisc : MonoBehaviour
{

    /// <summary>
    /// The stars use a higher queue than the circle, so they draw after it.
    /// </summary>
    [SerializeField] int m_circleRenderQueue = 3005;
    [SerializeField] int m_starRenderQueue = 3010;

    [SerializeField] GameObject m_circle;
    [SerializeField] GameObject m_goldStar;
    [SerializeField] GameObject m_silverStar;
    [SerializeField] GameObject m_bronzeStar;
    [SerializeField] Material m_disabledStarMaterial;
    [SerializeField] Material m_enabledStarMaterial;

    Camera m_camera;

    public void SetStarsActive()
    {
        m_bronzeStar.SetActive(true);
        m_silverStar.SetActive(true);
        m_goldStar.SetActive(true);
    }

    public void SetGold()
    {
        SetStarsActive();

        m_bronzeStar.renderer.sharedMaterial = m_enabledStarMaterial;
        m_silverStar.renderer.sharedMaterial = m_enabledStarMaterial;
        m_goldStar.renderer.sharedMaterial = m_enabledStarMaterial;
    }

    public void SetSilver()
    {
        SetStarsActive();

        m_bronzeStar.renderer.sharedMaterial = m_enabledStarMaterial;
        m_silverStar.renderer.sharedMaterial = m_enabledStarMaterial;
        m_goldStar.renderer.sharedMaterial = m_disabledStarMaterial;
    }

    public void SetBronze()
    {
        SetStarsActive();

        m_bronzeStar.renderer.sharedMaterial = m_enabledStarMaterial;
        m_silverStar.renderer.sharedMaterial = m_disabledStarMaterial;
        m_goldStar.renderer.sharedMaterial = m_disabledStarMaterial;
    }

    // Use this for initialization
    void Start()
    {
        // These are shared materials, so the queue change affects every object that uses them.
        m_circle.renderer.sharedMaterial.renderQueue = m_circleRenderQueue;
        m_disabledStarMaterial.renderQueue = m_starRenderQueue;
        m_enabledStarMaterial.renderQueue = m_starRenderQueue;
    }

    void LateUpdate()
    {
        // The camera is looked up each frame until a CarCamera exists, and turning starts on the
        // frame after it is found.
        if (m_camera == null)
        {
            CarCamera carCamera = FindObjectOfType(typeof(CarCamera)) as CarCamera;
            if (carCamera != null)
            {
                m_camera = carCamera.camera;
            }
        }
        else
        {
            // Faces the reversed camera forward, then zeroes local pitch and roll and adds 180
            // degrees of yaw, so the disc stays upright and turns only about its local vertical
            // axis.
            m_circle.transform.rotation = Quaternion.LookRotation(-m_camera.transform.forward);
            Vector3 newEulerRotation = m_circle.transform.localRotation.eulerAngles;
            newEulerRotation.x = 0.0f;
            newEulerRotation.z = 0.0f;
            newEulerRotation.y += 180.0f;
            m_circle.transform.localRotation = Quaternion.Euler(newEulerRotation);
        }
    }
}
