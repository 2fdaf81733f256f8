/*
 * Keeps the audio listener turned to the attached camera's heading and drops its pitch and roll so
 * the listener stays level. Until AttachCamera is called, the rotation is left alone.
 */
using UnityEngine;

public class CarAudioListenerHandler : MonoBehaviour
{
	private CarCamera m_camera;

	public void LateUpdate()
	{
		if (m_camera != null)
		{
			transform.rotation = Quaternion.Euler(new Vector3(0, m_camera.transform.rotation.eulerAngles.y, 0.0f));
		}
	}

	public void AttachCamera(CarCamera camera)
	{
		m_camera = camera;
	}

    public void OnDrawGizmosSelected()
    {
        Gizmos.matrix = transform.localToWorldMatrix;
        // Draws a 6-unit line along the listener's forward axis when it is selected in the editor.
        Gizmos.DrawLine(Vector3.zero, Vector3.forward * 6.0f);
        Gizmos.matrix = Matrix4x4.identity;
    }
}
