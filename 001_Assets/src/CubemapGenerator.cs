/*
 * Renders a cubemap from this object's position every frame, in edit mode as well as play mode. It
 * uses a hidden helper camera that is created on first use and destroyed when the component is
 * disabled.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CubemapGenerator : MonoBehaviour
{
    public Cubemap m_cubemap;
    public LayerMask m_layer;
    public bool m_extractFaces;
    
    Camera m_cam;
    
    void Start()
    {
        // 63 sets all six face bits, so every face of the cubemap is rendered.
        UpdateCubemap(63);
    }
    
    void LateUpdate()
    {
        UpdateCubemap(63);
    }
    
    void UpdateCubemap(int faceMask)
    {
        if(!m_cam)
        {
            GameObject go = new GameObject("CubemapCamera", typeof(Camera));
            // HideAndDontSave keeps the helper camera out of the hierarchy and out of saved
            // scenes.
            go.hideFlags = HideFlags.HideAndDontSave;
            go.transform.position = transform.position;
            go.transform.rotation = Quaternion.identity;
            m_cam = go.camera;
            m_cam.enabled = true;
        }
        
        m_cam.cullingMask = m_layer;
        // The camera is moved to this object on every call, so the cubemap follows the object.
        m_cam.transform.position = transform.position;
        m_cam.RenderToCubemap(m_cubemap, faceMask);
    }
    
    void OnDisable()
    {
        DestroyImmediate(m_cam);
    }
}
