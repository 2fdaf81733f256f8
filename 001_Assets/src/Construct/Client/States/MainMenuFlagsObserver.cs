using UnityEngine;

public class MainMenuFlagsObserver : HSMStateBehaviour
{
    private const string c_flagState = "FlagName";

    private MainMenuVisibilityController m_mmvc;
    private string m_flagName;

    public MainMenuFlagsObserver()
    {
    }

    /// <summary>
    /// Exits at once with no controller, no flag name, or the flag already set; otherwise polls
    /// each frame.
    /// </summary>
    private void StateEnter()
    {
        m_mmvc = FindObjectOfType(typeof(MainMenuVisibilityController)) as MainMenuVisibilityController;
        m_flagName = GetStaticState(c_flagState);
        
        //either we don't have an MMVC, nothing to check for, or we already have the flag is set
        if(m_mmvc == null || string.IsNullOrEmpty(m_flagName) || isFlagSet())
        {
            StateRequestExit();
        }
    }

    private void StateUpdate()
    {
        //flag is now set, we can exit
        if(isFlagSet())
        {
            StateRequestExit();
        }
    }

    private bool isFlagSet()
    {
        return m_mmvc.IsFlagSet(m_flagName);
    }
}
