/*
 * Starts the scene's camera view selector with the view type read at load, then waits until the
 * selector reports that it is finished. The Normal type forces the current challenge's intro view
 * and ChallengeRaceStart forces its race-start view. Any other type passes an empty view name.
 */
using System;
using UnityEngine;

public class SetIntroCamState : HSMStateBehaviour
{
    private const string c_camStateKey = "ViewType";
    
    private CameraViewSelector m_selector;
    private TrackCameraView.ViewType m_viewType;

    public SetIntroCamState()
    {
    }

    private void StateLoaded()
    {
        // Falls back to Normal when the ViewType key is missing.
        m_viewType = GetStaticStateSafe(c_camStateKey, TrackCameraView.ViewType.Normal);
    }

    private void StateEnter()
    {
        m_selector = FindObjectOfType(typeof(CameraViewSelector)) as CameraViewSelector;

        string forceView = String.Empty;
        if(m_viewType == TrackCameraView.ViewType.Normal)
        {
            forceView = ChallengeContext.CurrentChallenge.IntroViewName;
        }
        else if(m_viewType == TrackCameraView.ViewType.ChallengeRaceStart)
        {
            forceView = ChallengeContext.CurrentChallenge.RaceStartViewName;
        }
        m_selector.Begin(m_viewType, forceView);
    }

    private void StateUpdate()
    {
        if(m_selector.IsFinished)
        {
            StateRequestExit();
        }
    }
}
