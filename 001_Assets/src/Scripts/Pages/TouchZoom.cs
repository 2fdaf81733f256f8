/*
 * Pinch input moves a target field of view, clamped between minFOV and maxFOV, and the
 * TransformFrameProvider's field of view eases toward it each frame. Once within m_snapTreshold,
 * it snaps to the target.
 */
using UnityEngine;

[RequireComponent(typeof(TransformFrameProvider))]
[RequireComponent(typeof(PinchZoom))]
public class TouchZoom : MonoBehaviour
{
	/// <summary>
	/// Scalar input to the zoom
	/// </summary>
	[SerializeField]
	private float m_zoomRatio = 0.01f;
	
	[SerializeField]
	private float m_snapTreshold = 0.01f;
	
	[SerializeField]
	private float maxFOV = 40.0f;
	
	[SerializeField]
	private float minFOV = 20.0f;

	[SerializeField]
	private float m_response = 3.0f;
	
	private float m_tragetFOV = 40.0f;

	private PinchZoom m_inputHandler;

	private TransformFrameProvider m_provider;
	
	void Start()
	{
		m_inputHandler = GetComponent<PinchZoom>();
		m_provider = GetComponent<TransformFrameProvider>();
		// The target starts at the provider's current value, so nothing moves until the user
		// zooms.
		m_tragetFOV = m_provider.FieldOfView;
	}
	
	void Update()
	{
		if (m_inputHandler.IsZooming)
		{
			m_tragetFOV = Mathf.Clamp(m_tragetFOV + m_zoomRatio * m_inputHandler.ZoomAmount, minFOV, maxFOV);
		}

		if (Mathf.Abs(m_tragetFOV - m_provider.FieldOfView) > m_snapTreshold)
		{
			// Each frame covers m_response * deltaTime of the remaining gap, for example 3 at 60
			// fps closes 5% of it per frame.
			m_provider.FieldOfView = Mathf.Lerp(m_provider.FieldOfView, m_tragetFOV, m_response * Time.deltaTime);
		}
		else
		{
			m_provider.FieldOfView = m_tragetFOV;
		}
	}
}
