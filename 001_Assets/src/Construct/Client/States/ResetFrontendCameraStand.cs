/*
 * Deletes any temporary camera container under the car camera, then eases the high-res car index
 * back to the origin with identity rotation over m_rotateTime seconds. Finally it calls the
 * index's Reset and exits through exit 0.
 */
using UnityEngine;

public class ResetFrontendCameraStand : HSMStateBehaviour
{
    private float m_rotateTime = 1.5f;

    private HighResCarIndex m_carIndex;
    private float m_rotateTimer;
    private Quaternion m_startRotation;
    private Vector3 m_startPosition;

    public ResetFrontendCameraStand()
    {
    }

    private void StateEnter()
    {
        m_carIndex = FindObjectOfType(typeof(HighResCarIndex)) as HighResCarIndex;
        m_startRotation = m_carIndex.transform.rotation;
        m_startPosition = m_carIndex.transform.position;
        m_rotateTimer = 0.0f;
        
        Transform temp = m_carIndex.CarCamera.transform.Find("TempCameraContainer");
        if(temp != null)
        {
            // Removes the container that PrepareFrontendCarForCinematic adds under the car camera.
            Destroy(temp.gameObject);
        }
    }

    private void StateUpdate()
    {
        m_rotateTimer += Time.deltaTime;
        float t = Mathf.Clamp01(m_rotateTimer / m_rotateTime);
        // This is smoothstep, 3t² − 2t³: t 0.25 gives 0.15625 and t 0.5 gives 0.5, so the motion
        // starts and ends slowly.
        t = (3.0f - 2.0f * t) * Mathf.Pow(t, 2.0f);
        m_carIndex.transform.rotation = Quaternion.Slerp(m_startRotation, Quaternion.identity, t);
        m_carIndex.transform.position = Vector3.Lerp(m_startPosition, Vector3.zero, t);

        if(m_rotateTimer >= m_rotateTime)
        {
            m_carIndex.Reset();
            StateRequestExit(0);
        }
    }
}
