/*
 * Draws a flare quad at this object's position for the main camera, fading it in while nothing in
 * the layer mask blocks the line of sight and fading it out while something does. Start turns the
 * component off when the performance settings disable light flares. Otherwise Start builds one
 * quad mesh that every instance shares. On each render, a fade value is stepped toward 1 or 0,
 * passed to the material as a scale, and the quad is drawn while that value is above zero.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Flare : MonoBehaviour
{
    /// <summary>
    /// Static, so the quad is built once and reused by every Flare.
    /// </summary>
    static Mesh m_mesh = null;
    /// <summary>
    /// Fade level kept in 0..1; with m_scaleSpeed 8 it goes from 0 to 1 in an eighth of a second of
    /// frame time.
    /// </summary>
    float time = 0;
    [SerializeField] Material m_flareMaterial;
    [SerializeField] float m_scale = 1.6f;
    [SerializeField] float m_scaleSpeed = 8;
    [SerializeField] LayerMask m_layerMask = 0;

    void Start()
    {
        if(!ScaledPerformanceManager.CurrentSettings.EnableLightFlares)
        {
            this.enabled = false;
            return ;
        }

        BuildMesh();
    }

    void BuildMesh()
    {
        if(m_mesh == null)
        {
            // Create a simple quad
            m_mesh = new Mesh();
            Vector3[] vertexArray = new Vector3[4];
            Vector2[] uvArray = new Vector2[4];
            
            // All four vertices sit at the origin, so only the UVs tell the corners apart.
            vertexArray[0] = Vector3.zero;
            vertexArray[1] = Vector3.zero;
            vertexArray[2] = Vector3.zero;
            vertexArray[3] = Vector3.zero;
            uvArray[0] = new Vector2(0, 0);
            uvArray[1] = new Vector2(1, 0);
            uvArray[2] = new Vector2(0, 1);
            uvArray[3] = new Vector2(1, 1);
            
            m_mesh.vertices = vertexArray;
            m_mesh.uv = uvArray;
            
            // Two triangles, (0,1,2) and (2,1,3), cover the quad.
            int[] triangleArray = {0, 1, 2, 2, 1, 3};
            m_mesh.triangles = triangleArray;
        }
    }

    void OnRenderObject()
    {
        // Only the main camera is handled; any other camera rendering this object draws no flare.
        if(Camera.current == Camera.main)
        {
            Vector3 camPos = Camera.current.transform.position;
            Vector3 camDirection = transform.position - camPos;

            Ray ray = new Ray(camPos, camDirection);
            // The ray stops 0.02 short of the flare, so a collider exactly at the flare's position
            // does not count as blocking.
            if(!Physics.Raycast(ray, camDirection.magnitude - 0.02f, m_layerMask))
            {
                time = Mathf.Clamp01(time + (Time.deltaTime * m_scaleSpeed));
            }
            else
            {
                time = Mathf.Clamp01(time - (Time.deltaTime * m_scaleSpeed));
            }

            // At zero the flare is fully faded and no draw call is made.
            if(time > 0)
            {
                m_flareMaterial.SetFloat("_Scale", m_scale * time);
                m_flareMaterial.SetPass(0);

                Graphics.DrawMeshNow(m_mesh, Matrix4x4.TRS(transform.position, transform.rotation, transform.localScale));
            }
        }
    }
}
