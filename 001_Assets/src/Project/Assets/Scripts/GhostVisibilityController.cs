/*
 * Turns a networked car into a translucent ghost. On wake it gathers the mesh renderers under the
 * car, swaps their shaders for alpha-capable ones, applies a default alpha of 0.5 and hides the
 * model. Each frame while a game session is valid, it hides the ghost once the car's LastPacket
 * value goes above 500 and shows it again when the value drops below 500. GhostExists becomes true
 * the first time the ghost is shown and is never cleared here.
 */
using UnityEngine;

public class GhostVisibilityController : MonoBehaviour
{
    private NetworkedCar m_netCar;
    public bool GhostActive { get; set; }
    public bool GhostExists { get; set; }
    private float m_defaultAlpha = 0.5f;
    private MeshRenderer[] m_renderers;
    private CarModel m_carModel;
    private bool m_HasLicencedCarShader = false;

    public void Awake()
    {
        m_netCar = gameObject.GetComponent<NetworkedCar>();
		m_renderers = m_netCar.gameObject.GetComponentsInChildren<MeshRenderer>();
        m_carModel = gameObject.GetComponentInChildren<CarModel>();
        // Must run after m_renderers is filled, and before SetupMaterials, which picks its shader
        // mapping from this result.
        m_HasLicencedCarShader = HasLicencedCarShader();

        SetupMaterials();
        SetAlpha(m_defaultAlpha);
        GhostActive = false;
        m_carModel.SetRender(false);
        GhostExists = false;
    }

    public void Update()
    {
        if (GameSession.IsValid)
        {
            // At exactly 500 neither branch matches, so the ghost keeps its current visibility.
            if ((m_netCar.LastPacket > 500) && GhostActive == true)
            {
                GhostActive = false;
                m_carModel.SetRender(false);
            }
            else if (GhostActive == false && m_netCar.LastPacket < 500)
            {
                GhostExists = true;
                GhostActive = true;
                m_carModel.SetRender(true);
                // The alpha is reapplied each time the ghost reappears.
                SetAlpha(m_defaultAlpha);
            }
        }
    }

    public void SetAlpha(float alpha)
    {
        foreach (MeshRenderer rend in m_renderers)
        {
            // Reading materials gives this renderer its own material instances, so the alpha
            // change does not reach shared materials.
            foreach (Material mat in rend.materials)
            {
                mat.SetFloat("_Alpha", alpha);
            }
        }
    }

    private bool HasLicencedCarShader()
    {
        foreach (MeshRenderer rend in m_renderers)
        {
            foreach (Material mat in rend.materials)
            {
                if (mat.shader.name == "Custom/LicenceCarShader")
                {
                    return true;
                }
            }
        }
        return false;
    }

    private void SetupMaterials()
    {
        foreach (MeshRenderer rend in m_renderers)
        {
            rend.castShadows = false;
            foreach (Material mat in rend.materials)
            {
                // Without a licence shader, car paint, helmet paint, Diffuse and Specular
                // materials all become GhostShader, and any other shader is left as it is.
                if (m_HasLicencedCarShader == false)
                {
                    if (mat.shader.name == "Custom/CarPaintInGame")
                    {
                        mat.shader = Shader.Find("Custom/GhostShader");
                    }
                    else if (mat.shader.name == "Custom/HelmetPaintInGame")
                    {
                        mat.shader = Shader.Find("Custom/GhostShader");
                    }
                    else if (mat.shader.name == "Diffuse")
                    {
                        mat.shader = Shader.Find("Custom/GhostShader");
                    }
                    else if (mat.shader.name == "Specular")
                    {
                        mat.shader = Shader.Find("Custom/GhostShader");
                    }
                }
                else
                {
                    if (mat.shader.name == "Specular")
                    {
                        mat.shader = Shader.Find("Custom/DriverDiffuseAlpha");
                    }
                    if (mat.shader.name == "Diffuse")
                    {
                        mat.shader = Shader.Find("Custom/DriverDiffuseAlpha");
                    }
                    else if (mat.shader.name == "Custom/LicenceCarShader")
                    {
                        mat.shader = Shader.Find("Custom/LicenceCarShaderAlpha");
                    }
                }
                // 3000 is Unity's Transparent queue, so every material, swapped or not, draws
                // after opaque geometry.
                mat.renderQueue = 3000;
            }
        }
    }
}
