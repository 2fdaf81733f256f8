using UnityEngine;

// sample set of classes for making use of customised camera frames 

// this class auto plays and tests the camera sytem when pressing play. 
// To use this, drag this and the CameraController prefab into the scene. Then drag the CameraController prefab into the inspector field, and
// set the transition you want to transition from one frame provider to another. To customise the frame providers, add frame provider (eg OrbitPositionCost)
// to the list, then separately add this to the CameraController, and drag it into the inspector field.
public class CameraTransitionTester : MonoBehaviour 
{
	[SerializeField]
	private CameraController			m_controller;				// the camera controller being tested
	[SerializeField]
	private CameraController.Transition	m_transition;				// the transition you want to use for the providers
	[SerializeField]
	private CameraFrameProvider[]		m_providers;				// set of providers you want to transition through
	/// <summary>
	/// This holds the seconds elapsed since the last transition finished, not a time stamp.
	/// </summary>
	private float						m_transitionTimer;			// time stamp of when the transition began
	private int							m_providerIndex;			// current frame provider
	[SerializeField]
	private float						m_transitionDelay = 4f;		// delay between transitions

	void Start () 
	{
		// set the first frame provider, and start the tester
		if (m_providers.Length > 0)
		{
			m_controller.SetFrameProvider(m_providers[0]);
			m_transitionTimer = 0f;
		}
		// The subscription is made even when the list is empty, because the timer is only reset by
		// this event.
		m_controller.TransitionFinished += OnTransitionFinished;
	}

	void Update () 
	{
		// do the transition switching
		if (m_transitionTimer <= m_transitionDelay)
		{
			// Once the timer passes the delay it stops advancing. The next switch then waits until
			// TransitionFinished sets it back to zero.
			m_transitionTimer += Time.deltaTime;
			if (m_transitionTimer >= m_transitionDelay)
			{
				m_providerIndex ++;
				// After the last provider, cycling wraps back to the first.
				if (m_providerIndex == m_providers.Length)
				{
					m_providerIndex = 0;
				}
				m_controller.SetFrameProvider(m_providers[m_providerIndex], m_transition);
			}
		}
		// the camera controller can be interrogated for it last calculated frame
		m_controller.GetFrame().GetCameraPosition();
	}
	
	private void OnTransitionFinished(CameraController.Transition transition)
	{
		// next provider
		m_transitionTimer = 0f;
	}
}
