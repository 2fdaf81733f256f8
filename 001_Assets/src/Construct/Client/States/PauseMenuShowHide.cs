/*
 * Animates the pause menu in or out depending on the Show static key, which defaults to true. It
 * also switches the race HUD and minimap to match. While the spring animation runs, its LerpT
 * value drives the blur amount on the scene's FxController. The state exits when the animation
 * reports done, or at once if the menu has no SpringUIShowHide.
 */
using UnityEngine;

public class PauseMenuShowHide : HSMUIStateBehaviour
{
    private const string c_showHideStateKey = "Show";
    
    private bool m_showing;
    private SpringUIShowHide m_showHide;
    private FxController m_fxController;

    public PauseMenuShowHide()
    {
    }

    private void StateEnter()
    {
        m_showing = GetStaticStateSafe(c_showHideStateKey, true);
        m_showHide = ClosestUIParent.GetComponentInChildren<SpringUIShowHide>();

        IRaceHUDDataContext hudProvider = GetDataProvider() as IRaceHUDDataContext;
        m_fxController = FindObjectOfType(typeof(FxController)) as FxController;
        // This is only an assert; StateUpdate still checks the controller for null before setting
        // the blur.
        DebugUtils.Assert(m_fxController != null, "PauseMenuShowHide: Unable to find FxController!");
        MiniMap miniMap = FindObjectOfType(typeof(MiniMap)) as MiniMap;
        
        //NOTE: if entry point is pause menu, don't animate HUDs as this means we're coming from the game screen
        bool hudAnimate = GetBoundState().EntryPoint.HasValue && (GetBoundState().EntryPoint.Value > 0);
        // When the bound state was entered through an entry point above zero, only the menu
        // animates and the HUD and minimap are left as they are.
        if(m_showing)
        {
            if(m_showHide != null)
            {
                m_showHide.Show();
            }
            // Showing the menu hides the HUD and minimap, and the else branch below shows them
            // again.
            if(!hudAnimate)
            {
                if(hudProvider != null)
                {
                    hudProvider.Hide();
                }
                if(miniMap != null)
                {
                    miniMap.Visible = false;
                }
            }
        }
        else
        {
            if(m_showHide != null)
            {
                m_showHide.Hide();
            }
            if(!hudAnimate)
            {
                if(hudProvider != null)
                {
                    hudProvider.Show();
                }
                if (miniMap != null)
                {
                    miniMap.Visible = true;
                }
            }
        }

        if(m_showHide == null)
        {
            StateRequestExit();
        }
    }

    private void StateUpdate()
    {
        if(m_fxController != null)
        {
            // The blur tracks the spring's LerpT on every frame of the animation.
            m_fxController.m_blurAmount = m_showHide.LerpT;
        }

        if (m_showHide.IsDone())
        {
            StateRequestExit();
        }
    }
}
