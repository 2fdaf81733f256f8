using System;
using UnityEngine;

/// <summary>
/// The tap-to-continue button of the loading screen: once activated, a tap on it calls the waiting delegates.
/// </summary>
public class ActivateTapToContinue : MonoBehaviour
{
    public Action m_tapOccurred;

    private bool m_active;

    public void Activate()
    {
        m_active = true;
    }

    private void OnClick()
    {
        if (m_active && m_tapOccurred != null)
        {
            m_active = false;
            m_tapOccurred();
        }
    }
}
