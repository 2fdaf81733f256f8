using UnityEngine;

/// <summary>
/// State that sets multi-touch on every NGUI UICamera and then exits at once.
/// </summary>
public class ToggleNGUIMultitouch : HSMStateBehaviour
{
    private const bool c_defaultTouchState      = true;
    private const string c_touchStaticStateKey  = "On";

    private bool m_staticStateOverride  = false;
    private bool m_multiTouchOn         = c_defaultTouchState;

    private void StateLoaded()
    {
        // When the "On" key is present, its value is applied. Without the key, each camera's
        // current setting is flipped.
        if (HasStaticStateKey(c_touchStaticStateKey))
        {
            m_staticStateOverride = true;
            m_multiTouchOn = GetStaticStateSafe<bool>(c_touchStaticStateKey, c_defaultTouchState);
        }
        else
        {
            m_staticStateOverride = false;
        }
    }

    private void StateEnter()
    {
        UICamera[] theCameraArray = FindObjectsOfType(typeof(UICamera)) as UICamera[];
        foreach (UICamera cam in theCameraArray)
        {
            if (m_staticStateOverride)
            {
                cam.allowMultiTouch = m_multiTouchOn;
            }
            else
            {
                // A flip, so entering the state twice restores the original setting.
                cam.allowMultiTouch = !cam.allowMultiTouch;
            }
        }

        StateRequestExit(HsmExitReason.Normal);
    }
}
