/*
 * Loads the current challenge's track under the scene's TrackRoot object. Once the track has been
 * instantiated, it adds the track framework prefab, the minimap and the track overlays. After that
 * it logs a tutorial analytics event when one applies, and exits the state. The exit happens in
 * the instantiate callback, so the state stays active until the track has been instantiated.
 */
using UnityEngine;

public class TrackLoader : HSMStateBehaviour
{
    [SerializeField] private GameObject m_trackFramework;
    private Transform m_trackRoot;

    private void StateEnter()
    {
        // Requires an object named TrackRoot in the scene.
        m_trackRoot = GameObject.Find("TrackRoot").transform;

        if (ChallengeContext.CurrentTrack != null)
        {
            ChallengeContext.CurrentTrack.Instantiate(m_trackRoot, OnTrackLoaded);
        }
    }

    private void OnTrackLoaded(GameObject sceneRoot, params object[] parameters)
    {
        sceneRoot.transform.parent = m_trackRoot;
        // The track resource is unloaded once its instantiated root has been reparented.
        ChallengeContext.CurrentTrack.Unload();

        LoadTrackFramework();

		// The event is logged only while the user journey is not over and the current challenge is
		// the tutorial challenge.
		if(UserJourneyContext.CurrentStage != UserJourneyContext.UserJourneyStage.Over &&
			ChallengeContext.CurrentChallenge == ChallengeContext.CurrentListOfChallenges.TutorialChallenge)
		{
			AnalyticsManager.LogEvent<TutorialStage_TutorialTrackLoaded>(new TutorialStage_TutorialTrackLoaded());	
		}
		
		StateRequestExit(HsmExitReason.Normal);
    }

    private void LoadTrackFramework()
    {
        GameObject trackFramework = Instantiate(m_trackFramework) as GameObject;
        trackFramework.transform.parent = m_trackRoot;

        // The first camera in the framework becomes the minimap's game camera.
        Camera camera = trackFramework.GetComponentInChildren<Camera>();

        GameObject miniMapPrefab = ChallengeContext.CurrentChallenge.TrackToLoad.MiniMap.Instantiate(Vector3.zero, Quaternion.identity);
        miniMapPrefab.transform.parent = trackFramework.transform;

        MiniMap miniMap = miniMapPrefab.GetComponentInChildren<MiniMap>();
        miniMap.GameCam = camera;
        // The minimap starts hidden.
        miniMap.Visible = false;

        TrackOverlaysManager manager = trackFramework.GetComponentInChildren<TrackOverlaysManager>();
        // The overlays are loaded for the scene name of the challenge's track.
        DebugUtils.Assert(manager != null, "TrackOverlaysManager component is missing!!!");
        manager.LoadOverlays(ChallengeContext.CurrentChallenge.TrackToLoad.Track.SceneData.SceneName);
    }
}
