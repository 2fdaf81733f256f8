/*
 * Moves a shadow object along its light's forward direction with a fixed local height each frame.
 * It also copies the attached car model's Render flag onto its renderer when that flag changes.
 * Start deactivates the object when car shadows are off in the performance settings.
 */
using UnityEngine;

public class Shadow : MonoBehaviour
{
	private UnityEngine.Light m_light;

	public float m_offsetScale = 1f;

	public float m_verticalOffset = 0.1f;

	private CarModel m_carModel;

	private MeshRenderer m_renderer;

	private bool m_render = true;

	private void Start()
	{
		if (base.light != null)
		{
			this.m_light = base.light.GetComponent<UnityEngine.Light>();
		}
		this.m_renderer = base.GetComponent<MeshRenderer>();
		if (!ScaledPerformanceManager.CurrentSettings.EnableCarShadow)
		{
			base.gameObject.SetActive(false);
		}
	}

	private void AttachModel(GameObject carModel)
	{
		this.m_carModel = carModel.GetComponent<CarModel>();
		if (this.m_carModel != null)
		{
			this.m_render = this.m_carModel.Render;
		}
	}

	private void Update()
	{
		if (this.m_light != null)
		{
			Vector3 a = this.m_light.transform.forward * this.m_offsetScale;
			// Converts to this object's own local space; MultiplyVector ignores translation.
			a = base.transform.worldToLocalMatrix.MultiplyVector(a);
			a.y = this.m_verticalOffset;
			base.transform.localPosition = a;
		}
		if (this.m_renderer != null && this.m_carModel != null && this.m_render != this.m_carModel.Render)
		{
			this.m_render = this.m_carModel.Render;
			this.m_renderer.enabled = this.m_carModel.Render;
		}
	}
}
