/*
 * Keyframe payload carrying serialized corner-marker settings: a disabler flag, an image name and
 * a timeout that defaults to one second, each exposed as a read-write property.
 */
using UnityEngine;

public class CornerMarkerPayload : KeyframePayloadBase
{
    [SerializeField]
    private bool m_disabler = false;
    [SerializeField]
    private string m_imageName = string.Empty;
    [SerializeField]
    private float m_timeout = 1.0f;

    public bool Disabler
    {
        get { return m_disabler; }
        set { m_disabler = value; }
    }
	
	public string ImageName
	{
        get { return m_imageName; }
        set { m_imageName = value; }
	}
	
    public float Timeout
    {
        get { return m_timeout; }
        set { m_timeout = value; }
    }
}
