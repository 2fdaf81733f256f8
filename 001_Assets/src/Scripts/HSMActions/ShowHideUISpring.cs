/*
 * Plays the show or hide transition of the spring UI under the closest UI parent, chosen by the
 * static state value Show, which defaults to true. The state leaves by exit 0 when the transition
 * finishes.
 */
using UnityEngine;

public class ShowHideUISpring : HSMUIStateBehaviour
{
    const string c_showHideStateKey = "Show";
    bool m_showing;
    SpringUIShowHide m_spring;

    void StateEnter()
    {
        m_showing = GetStaticStateSafe<bool>(c_showHideStateKey, true);

        m_spring = ClosestUIParent.GetComponentInChildren<SpringUIShowHide>();
        if (m_spring)
        {
            m_spring.OnFinished += TransitionFinished;
            if (m_showing)
                m_spring.Show();
            else
                m_spring.Hide();
        }
    }

    bool StateExit()
    {
        if (m_spring)
            m_spring.OnFinished -= TransitionFinished;
        return true;
    }

    void TransitionFinished(SpringUIShowHide.SpringState state)
    {
        StateRequestExit(0);
    }
}
