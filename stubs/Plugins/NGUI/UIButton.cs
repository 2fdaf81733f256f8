// Stand-in for NGUI's UIButton: a button that can be switched off, and then takes no taps (see UICamera.Tap).
using UnityEngine;

public class UIButton : MonoBehaviour
{
    [SerializeField] private bool m_isEnabled = true;

    public bool isEnabled
    {
        get { return m_isEnabled; }
        set { m_isEnabled = value; }
    }
}
