/*
 * Animates the spline camera from its current spline position to a chosen keyframe at
 * m_animationSpeed normalized units per real-time second. StartTransition creates a nested
 * SplineKeyframeTransition. Update advances it by elapsed realtimeSinceStartup, which ignores time
 * scale, and the transition teleports the camera on each step. AlertToCameraMove records the
 * position and cancels the transition.
 */
using UnityEngine;

public class SplineKeyframesAnimator : MonoBehaviour
{
    [SerializeField]
    private float m_animationSpeed;
    [SerializeField]
    private SplineKeyframesManagerCamera m_relevantCamera;
    [SerializeField]
    private SplineKeyframesManager m_manager;

    private float m_lastTime;
    private SplineKeyframeTransition m_transition;
    private float m_currentDistance;

    public void StartTransition(SplineKeyframe toKeyframe)
    {
        // Starting mid-transition continues from where the camera currently is, rather than from
        // the last settled position.
        float start = (m_transition == null) ? m_currentDistance : m_transition.CurrentDistance;
        SplineKeyframeTransition transition = new SplineKeyframeTransition(this, start, toKeyframe.Distance);
        DebugUtils.LogDebug("Doing Transition from {0} to {1}", start, toKeyframe.Distance);
        m_transition = transition;
        // Resetting the clock here keeps the first step from covering the time since the previous
        // transition.
        m_lastTime = Time.realtimeSinceStartup;
    }

    public void Update()
    {
        if (m_transition != null)
        {
            float currentTime = Time.realtimeSinceStartup;
            float timeDeltaInSeconds = currentTime - m_lastTime;

            if (m_transition.DoTransition(timeDeltaInSeconds))
            {
                FinishTransition();
            }

           m_lastTime = currentTime;
        }
    }

    // This method will cancel any ongoing transitions.
    // It is called from SplineProgressor on camera events which do not
    // happen when being driven within a transition by this class.
    public void AlertToCameraMove(float normalizedPosition)
    {
        m_currentDistance = normalizedPosition;
        m_transition = null;
    }

    private void FinishTransition()
    {
        m_currentDistance = m_transition.CurrentDistance;
        m_transition = null;
    }

    private class SplineKeyframeTransition
    {
        private float m_from;
        private float m_to;
        private SplineKeyframesAnimator m_parent;

        private float m_currentDistance;

        private bool m_requiresWrap;

        public SplineKeyframeTransition(SplineKeyframesAnimator parent, float from, float to)
        {
            m_parent = parent;
            m_from = from;
            m_to = to;

            m_currentDistance = m_from;
            // A target behind the start means moving forward past 1 and wrapping to 0 first.
            m_requiresWrap = m_currentDistance > m_to;
        }

        public float CurrentDistance
        {
            get { return m_currentDistance; }
        }

        public bool DoTransition(float dt)
        {
            m_currentDistance += m_parent.m_animationSpeed * dt;

            // Just override what SplineProgressor does and set it directly, as we want
            // to play animations, and it wont let us do that.

            bool autoTransToFirstPosition = false;
            // Example at speed 0.25 from 0.9 to 0.1: a 0.5 s step reaches 1.025, which snaps to 0
            // and ends wrapping. Later steps climb until they pass 0.1, are clamped to it, and
            // return true.
            if ( m_requiresWrap )
            {
                if ( m_currentDistance > 1.0f )
                {
                    m_currentDistance = 0.0f;
                    m_requiresWrap = false;
                }
            }
            else if ( m_currentDistance > m_to )
            {
                m_currentDistance = m_to;
                autoTransToFirstPosition = true;
            }

            // When enabled, the camera's DistanceAlongSpline, which it reports as its progress,
            // follows the animation.
            if ( m_parent.m_manager.UseCameraPayloadsInTransitions )
            {
                m_parent.m_relevantCamera.DistanceAlongSpline = m_currentDistance;
            }
            m_parent.m_relevantCamera.TeleportCamera(m_parent.m_manager.CameraSpline.GetPointByNormalizedDistance(m_currentDistance));

            return autoTransToFirstPosition;
        }
    }

}
