/*
 * Builds a local ghost-race session for the current challenge before its track loads. It creates
 * the server logic object and wires it to the session's network handler and race state. It then
 * sets the track, lap count and start position, and adds ghost playback, lap timing and the race
 * logic modules selected by the challenge's mode and feature flags. Setup runs last, and the exit
 * taken depends on whether a track load is still required.
 */
using UnityEngine;
using MicroF1.GameData;
using System;
using Master.Operations;

public class SetupDemoChallenge : HSMStateBehaviour
{
    [SerializeField]
    GameObject m_serverLogicObject = null;
    [SerializeField]
    GameObject m_startLinePrefab = null;
    [SerializeField]
    GameObject m_racingLineRenderer = null;
    [SerializeField]
    GameObject m_trimEndPrefab = null;
    [SerializeField]
    GameObject m_ghost3DText = null;
    [SerializeField]
    GhostPlaybackContext m_functionalGhostPrefab = null;
    [SerializeField]
    GameObject m_targetDiscPrefab = null;

    GhostRaceLogic m_serverLogic = null;
    /// <summary>
    /// Created only when the current challenge lists at least one ghost.
    /// </summary>
    GhostPlayer m_gp = null;

    /// <summary>
    /// When set, the lap count becomes 99, ghost collision is disabled and the server logic's
    /// editor GUI is shown.
    /// </summary>
    public static bool EditorMode = false;
    
    private void StateEnter()
    {

        // The analytics event is logged only while the journey is not over and the tutorial
        // challenge is the one selected.
        if (UserJourneyContext.CurrentStage != UserJourneyContext.UserJourneyStage.Over &&
            ChallengeContext.CurrentChallenge == ChallengeContext.CurrentListOfChallenges.TutorialChallenge)
        {
            AnalyticsManager.LogEvent(new TutorialStage_TutorialTrackSelected());
        }

        GameSession.SetupSession(typeof(GhostRaceState));
        // The first available race state is used; the cast to GhostRaceState below expects it to
        // be of the type just passed to SetupSession.
        GameSession.RaceState = GameSession.AvailableRaceState[0];

        // Start at local session...
		// And create a local game server...
        GameObject serverGameObject = UnityEngine.Object.Instantiate(m_serverLogicObject) as GameObject;
        m_serverLogic = serverGameObject.GetComponent(typeof(GhostRaceLogic)) as GhostRaceLogic;
        
        GhostRaceNetworkHandler netHandler = GameSession.NetworkHandler as GhostRaceNetworkHandler;

        m_serverLogic.SetNetworkHandler(netHandler);

        (GameSession.RaceState as GhostRaceState).SetGhostRaceLogic(m_serverLogic);

        // .. then stop & send tracks load message.
        DebugUtils.Assert(ChallengeContext.CurrentChallenge != null, "No current challenge set! Cannot enter race.");
		ChallengeContext.CurrentTrack = ScaledPerformanceManager.CurrentSettings.EnableLowResTracks ? ChallengeContext.CurrentChallenge.TrackToLoad.LowResTrack : ChallengeContext.CurrentChallenge.TrackToLoad.Track;
        GameSession.RaceState.RequestSetLapCount(EditorMode ? 99 : ChallengeContext.CurrentChallenge.LapCount);        
        
        GameSession.ConnectToGame(null, null);

        // Each optional module below is added only when its bit is set in these flags; a test of
        // the form (flags & X) == X checks for that bit.
        Challenge.ChallengeFeature flags = ChallengeContext.CurrentChallenge.FeatureFlags;

        // Only a world position or a start grid slot is applied here; any other start type, such
        // as ghost runoff, sets neither.
        if (ChallengeContext.CurrentChallenge.StartType == Challenge.StartTypeDefinition.WorldPosition)
            m_serverLogic.InitialPlayerStartPos = ChallengeContext.CurrentChallenge.WorldPosition;
        else if (ChallengeContext.CurrentChallenge.StartType == Challenge.StartTypeDefinition.StartGrid)
            m_serverLogic.StartGridPos = ChallengeContext.CurrentChallenge.StartGridSlotIdx;

        // Ghost playback is set up only when the challenge lists ghosts; entries with a null Ghost
        // are skipped in the loop.
        if (ChallengeContext.CurrentChallenge.Ghosts != null &&
            ChallengeContext.CurrentChallenge.Ghosts.Count > 0)
        {
            m_gp = new GhostPlayer();
            m_serverLogic.AddRaceLogicModule(m_gp);
            m_gp.TargetDiscPrefab = m_targetDiscPrefab;
            m_gp.GlobalSpeedMultiplier = ChallengeContext.CurrentChallenge.GlobalGhostSpeedMultiplier;
            m_gp.OnlyBeginAtStartLine = (flags & Challenge.ChallengeFeature.GhostsPlayAtStartLine) == Challenge.ChallengeFeature.GhostsPlayAtStartLine;
            m_gp.StartLine = ChallengeContext.CurrentChallenge.StartPosition;            
            m_gp.SetGhostFunctionalPrefab(m_functionalGhostPrefab);
            // The map is rebuilt on each entry, pairing each ghost's index in the challenge list
            // with the user ID the server logic returns.
            ChallengeContext.CurrentChallengeInstance.GhostMap.Clear();
            for (int i = 0; i < ChallengeContext.CurrentChallenge.Ghosts.Count; i++)
            {
                Challenge.GhostInformation ghostInfo = ChallengeContext.CurrentChallenge.Ghosts[i];
                if (ghostInfo.Ghost != null)
                {
                    ghostInfo = ghostInfo.Clone(); //<--- Makes sure adding ghost does not cause tightly bound field
                    // Ghost grid positions are one-based, and the server logic takes a zero-based
                    // byte, so grid position 3 becomes slot 2.
                    int id = m_serverLogic.AddUser(ghostInfo.Ghost.Name, (byte)(ghostInfo.Ghost.GridPosition - 1));
                    // In a ghost runoff, the ghost at the challenge's GhostIndex becomes the one
                    // the server logic follows.
                    if (ChallengeContext.CurrentChallenge.StartType == Challenge.StartTypeDefinition.GhostRunoff &&
                        i == ChallengeContext.CurrentChallenge.GhostIndex)
                    {
                        m_serverLogic.GhostToFollow = id;
                    }
                    m_gp.AddGhost(id, ghostInfo);
                    // Keys are list indices, so a skipped null ghost leaves its index absent from
                    // the map.
                    ChallengeContext.CurrentChallengeInstance.GhostMap[i] = id;
                    m_gp.AddGhost(id, ghostInfo);
                }
            }

            m_gp.CanCollideWithGhosts = !EditorMode && ((flags & Challenge.ChallengeFeature.GhostCollisionEnabled) == Challenge.ChallengeFeature.GhostCollisionEnabled);
        }
        
        LapTiming lapTiming = new LapTiming();
        lapTiming.StartLine = ChallengeContext.CurrentChallenge.StartPosition;
        lapTiming.FinishLine = ChallengeContext.CurrentChallenge.EndPosition;
        lapTiming.DebugGhost3DTextPrefab = m_ghost3DText;
        if ((flags & Challenge.ChallengeFeature.AllowReset) == Challenge.ChallengeFeature.AllowReset)
            m_serverLogic.AddRaceLogicModule(new PositionReset());
        m_serverLogic.AddRaceLogicModule(lapTiming);

        //Add a sector time module
        if ((flags & Challenge.ChallengeFeature.SectorTimesEnabled) == Challenge.ChallengeFeature.SectorTimesEnabled)
        {
            m_serverLogic.AddRaceLogicModule(new SectorTimes());
        }

        if ((flags & Challenge.ChallengeFeature.KERSEnabled) == Challenge.ChallengeFeature.KERSEnabled)
        {
            m_serverLogic.AddRaceLogicModule(new KERSDetection());
        }

        if ((flags & Challenge.ChallengeFeature.DRSEnabled) == Challenge.ChallengeFeature.DRSEnabled)
        {
            m_serverLogic.AddRaceLogicModule(new DRSZones());
        }

        if ((flags & Challenge.ChallengeFeature.GriefingChecksEnabled) == Challenge.ChallengeFeature.GriefingChecksEnabled)
        {
            m_serverLogic.AddRaceLogicModule(new Griefing());
        }

        if ((flags & Challenge.ChallengeFeature.EnableCornerCuttingPenalties) == Challenge.ChallengeFeature.EnableCornerCuttingPenalties)
        {
            m_serverLogic.AddRaceLogicModule(new CornerCutting());
        }

        // Position sorting, overtaking and race audio are added for every challenge, whatever the
        // flags.
        m_serverLogic.AddRaceLogicModule(new PositionSorter());

		// need to turn on qualification rules for qual challenges
		if (ChallengeContext.CurrentChallenge.Mode == Challenge.ChallengeMode.Qualification)
		{
			m_serverLogic.AddRaceLogicModule(new Qualification());
		}

		if (ChallengeContext.CurrentChallenge.Mode == Challenge.ChallengeMode.Tutorial)
		{
			m_serverLogic.AddRaceLogicModule(new Tutorial());
		}

        if ((flags & Challenge.ChallengeFeature.SlipstreamingEnabled) != 0)
        {
            m_serverLogic.AddRaceLogicModule(new Slipstreaming());
        }

        m_serverLogic.AddRaceLogicModule(new Overtaking());

        m_serverLogic.AddRaceLogicModule(new RaceAudio());

        m_serverLogic.ShowEditorGUI = EditorMode;
        m_serverLogic.PlayerPersonalBest = ChallengeContext.CurrentChallenge.BestGoal;
        // Setup is called only after all modules and settings are in place.
        m_serverLogic.Setup();

        // The local user is marked as loading here; SetupRace later marks local users as loaded.
        GameSession.Users.LocalUser.State = EUserState.Loading;

        // Takes exit 0 when a track load is required and exit 1 otherwise. The flag is then set
        // back to true, so the next entry takes exit 0 unless other code clears it.
        StateRequestExit(ChallengeContext.TrackLoadRequired ? 0 : 1);
        ChallengeContext.TrackLoadRequired = true;
    }
}
