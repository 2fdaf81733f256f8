/*
 * Turns on a MotionBlur component found on the car's game camera once the car's speed, converted
 * to mph, passes a trigger speed, and ramps its amount up to a maximum; below the trigger it turns
 * the blur off. Start disables this component where render textures are unsupported.
 */
using UnityEngine;

public class ScreenEffects : MonoBehaviour
{
	private const float c_metersPerSecondToMPerHour = 2.2369f;

	private CarPhysicsNew m_carPhysics;

	private CarControl m_carControl;

	private MotionBlur m_motionBlur;

	[SerializeField]
	private float m_motionBlurTriggerSpeed = 140f;

	[SerializeField]
	private float m_motionBlurSpeedRange = 40f;

	[SerializeField]
	private float m_motionBlurMax = 0.5f;

	public void Awake()
	{
		this.m_carPhysics = base.transform.GetComponent<CarPhysicsNew>();
		this.m_carControl = base.transform.GetComponent<CarControl>();
		this.m_motionBlur = null;
	}

	private void Start()
	{
		if (!SystemInfo.supportsRenderTextures)
		{
			base.enabled = false;
			return;
		}
	}

	private void Update()
	{
		Camera gameCamera = this.m_carControl.GameCamera;
		if (this.m_motionBlur == null)
		{
			// Looked up again every frame until it is found.
			this.m_motionBlur = gameCamera.gameObject.GetComponent<MotionBlur>();
		}
		if (this.m_motionBlur)
		{
			float speedMph = this.m_carPhysics.Speed * c_metersPerSecondToMPerHour;
			if (speedMph > this.m_motionBlurTriggerSpeed)
			{
				this.m_motionBlur.enabled = true;
				// Rises linearly to m_motionBlurMax over m_motionBlurSpeedRange mph; with the
				// defaults 160 mph gives 20 × 0.5 / 40 = 0.25, and 180 mph or more gives 0.5.
				float blurAmount = Mathf.Min((speedMph - this.m_motionBlurTriggerSpeed) * this.m_motionBlurMax / this.m_motionBlurSpeedRange, this.m_motionBlurMax);
				this.m_motionBlur.blurAmount = blurAmount;
			}
			else
			{
				this.m_motionBlur.enabled = false;
			}
		}
	}
}
