/*
 * Start enables the Android splash texture and disables the iOS one with no platform check, and
 * Update does nothing.
 */
using UnityEngine;

public class SplashLoading : MonoBehaviour 
{
    [SerializeField]
    private UITexture m_androidTexture = null;
    [SerializeField]
    private UITexture m_IOSTexture = null;

	void Start () 
    {
            m_androidTexture.enabled = true;
            m_IOSTexture.enabled = false;
	}
	
	void Update () 
    {
	
	}
}
