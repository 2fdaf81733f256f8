/*
 * Smooths another provider's camera frame: each LateUpdate moves a private output frame part of
 * the way toward the source frame, and GetFrame returns that lagging output instead of the source
 * itself.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class CameraFrameElasticator : CameraFrameProvider
{
	[SerializeField]
	private CameraFrameProvider	m_provider;
	private CameraFrame			m_output;

	[SerializeField]
	public float Elasticity = 2f;

	public CameraFrameProvider	Provider
	{
		// for the editor
		get { return m_provider; }
		set 
		{ 
			m_provider = value;
			if (m_provider != null)
			{
				m_output = m_provider.GetFrame().Copy();
			}
		}
	}

	public void LateUpdate()
	{
		if (m_provider != null)
		{
			CameraFrame	frame = m_provider.GetFrame();

			// Zero would divide by zero, so the output simply stays frozen.
			if (Elasticity!=0f)
			{
				// With Elasticity 2 and a 0.1 s frame, FOV 40 chasing 60 becomes 40 + 20 / 2 * 0.1
				// = 41, so a larger Elasticity lags more.
				m_output.FOV 	 	+=(frame.FOV	 	 - m_output.FOV)			/Elasticity * Time.deltaTime;
				m_output.Radius		+=(frame.Radius		 - m_output.Radius)			/Elasticity * Time.deltaTime;
				float totalAngle = Quaternion.Angle(m_output.Rotation, frame.Rotation)	/Elasticity;
				if (totalAngle!=0f)
				{
					m_output.Rotation = Quaternion.RotateTowards(m_output.Rotation, frame.Rotation, totalAngle * Time.deltaTime);
				}	
				m_output.Target		+=(frame.Target - m_output.Target)				/Elasticity * Time.deltaTime;
			}
		}
	}

	public override CameraFrame GetFrame()	
	{ 
		return m_output;
	}

	private void Awake()
	{
		m_output = new CameraFrame();
	}

	private void Start()
	{
		if (m_provider != null)
		{
			m_output = m_provider.GetFrame().Copy();
		}
	}
}
