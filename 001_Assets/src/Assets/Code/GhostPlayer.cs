/*
 * Drives the ghost cars of a time-trial challenge by replaying recorded laps as race logic. The
 * setup calls (SetGhostFunctionalPrefab, AddGhost and TargetDiscPrefab) must come before
 * Initialise, which spawns cars for racers that have no car, gives them translucent materials,
 * attaches medal target discs and builds one RacerGhostData per ghost. Each ghost has a clock.
 * RaceStart or the local racer's first crossing of the start line starts it, and Update advances
 * it and interpolates recorded frames into the car transform and the racer's network state. In
 * ghost-runoff starts the camera first follows one ghost, and the player's car then takes over
 * that ghost's position and velocity at the replace time. OnDestroy frees the discs and the
 * material copies.
 */
using System.Collections.Generic;

using Master.Operations;
using Master.Shared;

using UnityEngine;

using GameData = MicroF1.GameData;

/// <summary>
/// Manage the ghost racers. i.e. The cars that play your ghost time trial lap
/// </summary>
public class GhostPlayer : RaceLogic
{
    /// <summary>
    /// Ghost information keyed by actor number; AddGhost overwrites any earlier entry for the same
    /// actor. Initialise indexes this directly for every racer without a car, so each such racer
    /// needs an entry here.
    /// </summary>
    private Dictionary<int, Challenge.GhostInformation> m_ghostRacers = new Dictionary<int, Challenge.GhostInformation>();
    /// <summary>
    /// One entry per racer that had ghost information when Initialise ran; RaceStart, Update,
    /// RaceReset and SetGhostsToEnd all walk this list.
    /// </summary>
    private List<RacerGhostData> m_racerGhostData = new List<RacerGhostData>();

    /// <summary>
    /// Maps each original shared material to its ghost copy, so an original is converted once and
    /// the copy is shared by every ghost car using it.
    /// </summary>
    private Dictionary<Material, Material> m_ghostMaterials = new Dictionary<Material, Material>();

    /// <summary>
    /// Milliseconds before the handover over which the follow arrow fades in; Update divides by
    /// this to get the arrow alpha.
    /// </summary>
    private const int c_ghostArrowFadeInTime = 3000;

    //new vals to control wheter the ghosts only start playback from the start line
    //when the driver hits the line
    private bool m_onlyBeginAtStartLine;
    /// <summary>
    /// Read only in ResetGhost when it picks the collision layer, so a change takes effect on the
    /// next Initialise or RaceReset.
    /// </summary>
    private bool m_canCollideWithGhosts;
    /// <summary>
    /// Track position passed to FindTimeAtPosition; the ghost's recorded time at this position
    /// becomes its clock start in start-line mode.
    /// </summary>
    private float m_startLine;
    private ClientRacer m_localRacer;
    /// <summary>
    /// Lap seen on the previous racing Update; comparing it with CurrentLap detects the change from
    /// lap 0 to lap 1 once.
    /// </summary>
    private int m_localRacerLastLap;
    private CarLap m_localUserCarLap;
    private Rigidbody m_localUserCarBody;

	//used to speed up uniformely the ghost data during playback
	private float m_globalSpeedMultiplier = 1f;

	/// <summary>
	/// Multiplied into each ghost's TimeScale when Initialise loads the ghost data; RaceReset does
	/// not reload, so a later change only affects ghosts loaded afterwards.
	/// </summary>
	public float GlobalSpeedMultiplier
	{
		get { return m_globalSpeedMultiplier; }
		set { m_globalSpeedMultiplier = value; }
	}
	
	public bool OnlyBeginAtStartLine
    {
        get { return m_onlyBeginAtStartLine; }
        set { m_onlyBeginAtStartLine = value; }
    }

    public bool CanCollideWithGhosts
    {
        get { return m_canCollideWithGhosts; }
        set { m_canCollideWithGhosts = value; }
    }

    public float StartLine
    {
        get { return m_startLine; }
        set { m_startLine = value; }
    }

    /// <summary>
    /// Must be set before the first Initialise, which instantiates three copies of it.
    /// </summary>
    public GameObject TargetDiscPrefab { get; set; }

    RacerGhostData m_rgdToFollow;
    GhostPlaybackContext m_ghostCarPrefab;
    MagicArrow m_ghostFollowArrow;

    /// <summary>
    /// The component handed to the spawner for every ghost car spawned in Initialise.
    /// </summary>
    public void SetGhostFunctionalPrefab(GhostPlaybackContext ghostcarPrefab)
    {
        m_ghostCarPrefab = ghostcarPrefab;
    }

    /// <summary>
    /// Must be called before Initialise, which only attaches ghost data to racers whose actor
    /// number is present here.
    /// </summary>
    public void AddGhost(int actorNum, Challenge.GhostInformation ghostInfo)
    {
        m_ghostRacers[actorNum] = ghostInfo;
    }

    /// <summary>
    /// Index 0 is bronze, 1 silver and 2 gold; created on the first Initialise and reused by later
    /// calls.
    /// </summary>
    private TargetDisc[] m_targetDiscs;

    /// <summary>
    /// Walks every client racer once and caches the local racer (actor number 1). For racers with
    /// no car it spawns a ghost car, then binds audio and attaches ghost playback data. Finally, in
    /// ghost-runoff starts, it hands the camera to the followed ghost.
    /// </summary>
    public override void Initialise(ClientRaceDataProvider dataProvider)
    {
        //go through each ghost racer and set it up with suitable data
        GameObject trackRoot = GameObject.Find("TrackRoot") as GameObject;
        // Relies on a scene object named "TrackRoot" holding the CarSpawner.
        CarSpawner spawner = trackRoot.GetComponentInChildren<CarSpawner>();

        //instantiate the target discs
        if (m_targetDiscs == null)
        {
            // One disc per medal, matching the three TargetDiscSelection cases handled below.
            m_targetDiscs = new TargetDisc[3];

            for (int i = 0; i < m_targetDiscs.Length; i++)
            {
                GameObject disc = Object.Instantiate(TargetDiscPrefab) as GameObject;
                m_targetDiscs[i] = disc.GetComponent<TargetDisc>();
            }
        }

        for (int i = 0; i < dataProvider.ClientRacers.Count; i++)
        {
            ClientRacer cr = dataProvider.ClientRacers[i];

            // The local racer's rigidbody and CarLap are cached here because
            // OnReplaceGhostWithPlayer moves and re-targets them later.
            if (cr.User.ActorNumber == 1)
            {
                m_localRacer = cr;
                m_localRacerLastLap = 0;
                m_localUserCarBody = cr.User.CarPointer.rigidbody;
                m_localUserCarLap = cr.User.CarPointer.GetComponent<CarLap>();
            }

            // A racer without a car is treated as a ghost; the performance setting picks the
            // very-low-res or the low-res team car.
            if (cr.User.CarPointer == null)
            {
                //spawn ghost cars
                //add special ghost behaviour
                PrefabResource prefab = ScaledPerformanceManager.CurrentSettings.EnableLowResCars ? m_ghostRacers[cr.User.ActorNumber].Team.VeryLowResCar : m_ghostRacers[cr.User.ActorNumber].Team.LowResCar;
                cr.User.CarPointer = spawner.SpawnCar(prefab.Instantiate(), m_ghostCarPrefab, Vector3.zero, Quaternion.identity, null, m_ghostRacers[cr.User.ActorNumber].DriverID);

                //set ghost materials as we cant use different shaders in prefab
                if(ChallengeContext.CurrentChallenge.Mode == default(Challenge.ChallengeMode))
                {
                    SetGhostMaterials(cr.User.CarPointer);
                }
            }

            // Real and ghost cars alike get their audio bound to the user state.
            if (cr.User.CarPointer != null)
            {
                CarAudio audio = cr.User.CarPointer.GetComponentInChildren<CarAudio>();
                if (audio != null)
                {
                    audio.CarState = cr.User;
                }
            }

            //now attach ghost data to cars:
            Challenge.GhostInformation ghostData = null;
            // Racers with no ghost entry, such as the local player, get no playback data.
            if (m_ghostRacers.TryGetValue(cr.User.ActorNumber, out ghostData))
            {
                RacerGhostData rgd = new RacerGhostData() { Racer = cr, GhostData = ghostData.Ghost };

                // The ghost's lap-progress flags are copied onto the racer so lap and gate logic
                // treat it from the recorded state.
                cr.HasPassedPreviousGates = ghostData.HasPassedPreviousGates;
                cr.OnLapOne = ghostData.OnLapOne;

                ghostData.Ghost.LoadGhostData(ghostData.TimeScale * m_globalSpeedMultiplier);
                m_racerGhostData.Add(rgd);

                // Added to every time passed to SetTime, shifting where in the recording this
                // ghost plays.
                rgd.TimeOffset = ghostData.TimeOffset;

                //attach the matching target disc if we have one
                if(ghostData.Disc != Challenge.GhostInformation.TargetDiscSelection.None)
                {
                    if(ghostData.Disc == Challenge.GhostInformation.TargetDiscSelection.Bronze)
                    {
                        m_targetDiscs[0].SetBronze();

                        CarModel[] cm = rgd.Racer.User.CarPointer.GetComponentsInChildren<CarModel>(true);
                        m_targetDiscs[0].transform.parent = cm[0].transform;
                        m_targetDiscs[0].transform.localPosition = Vector3.zero;
                    }
                    else if(ghostData.Disc == Challenge.GhostInformation.TargetDiscSelection.Silver)
                    {
                        m_targetDiscs[1].SetSilver();

                        CarModel[] cm = rgd.Racer.User.CarPointer.GetComponentsInChildren<CarModel>(true);
                        m_targetDiscs[1].transform.parent = cm[0].transform;
                        m_targetDiscs[1].transform.localPosition = Vector3.zero;
                    }
                    else if(ghostData.Disc == Challenge.GhostInformation.TargetDiscSelection.Gold)
                    {
                        m_targetDiscs[2].SetGold();

                        CarModel[] cm = rgd.Racer.User.CarPointer.GetComponentsInChildren<CarModel>(true);
                        m_targetDiscs[2].transform.parent = cm[0].transform;
                        m_targetDiscs[2].transform.localPosition = Vector3.zero;
                    }
                }

                // Besides rewinding, ResetGhost records this entry as the one to follow when its
                // actor number matches GhostToFollow.
                ResetGhost(rgd, dataProvider);
            }
        }

        // Ghost-runoff starts put the camera on a ghost first; the player takes over in Update.
        if (ChallengeContext.CurrentChallenge.StartType == Challenge.StartTypeDefinition.GhostRunoff)
        {
            SetCameraToFollowGhost(dataProvider);
        }
    }

    /// <summary>
    /// Rewinds every ghost in place without reloading data or respawning cars, then repeats the
    /// ghost-runoff camera setup.
    /// </summary>
    public override void RaceReset(ClientRaceDataProvider dataProvider)
    {
        m_localRacerLastLap = 0;
        foreach (RacerGhostData rgd in m_racerGhostData)
        {
            ResetGhost(rgd, dataProvider);
        }

        if (ChallengeContext.CurrentChallenge.StartType == Challenge.StartTypeDefinition.GhostRunoff)
        {
            SetCameraToFollowGhost(dataProvider);
        }
    }

    /// <summary>
    /// Restores one ghost to its pre-race state: collision layer, playback controller binding, pose
    /// at the first frame and a new clock. In start-line mode it also hides the car until Update
    /// sees the local racer cross the line.
    /// </summary>
    private void ResetGhost(RacerGhostData grd, ClientRaceDataProvider dataProvider)
    {
        if (grd.Racer.User.ActorNumber == dataProvider.GhostToFollow)
        {
            m_rgdToFollow = grd;
        }

        GhostPlaybackContext controller = null;
        CarCollisionDetector collisionDetect = null;

        if (grd.Racer.User.CarPointer != null)
        {
            controller = grd.Racer.User.CarPointer.GetComponent<GhostPlaybackContext>();
            collisionDetect = grd.Racer.User.CarPointer.GetComponent<CarCollisionDetector>();
        }

        if (collisionDetect != null)
        {
            // Ghosts sit on the player collision layer only when CanCollideWithGhosts is set;
            // otherwise they don't collide.
            collisionDetect.CollisionLayer = m_canCollideWithGhosts ? CarCollisionEngine.ECollisionLayer.ePlayer : CarCollisionEngine.ECollisionLayer.eNoCollide;
        }

        if (controller != null)
        {
            controller.ClientRacerData = grd.Racer;
        }

        // Poses the car at ScaledTrimStart so it is visible in place before the race starts.
        grd.SetFirstFrame();

        if (m_onlyBeginAtStartLine)
        {
            // Recorded time at which the ghost reached StartLine; Update adds the local racer's
            // lap time to it when the line is crossed.
            grd.LineStartTime = grd.GhostData.FindTimeAtPosition(m_startLine, 0);

            grd.Racer.SetCarStateFlag(GameData.CarStateFlags.DisableCollision | GameData.CarStateFlags.DisableVisibility, true);
            // The updated state flags are written into the racer's user properties and marked as
            // changed.
            grd.Racer.UserProperties[(byte)54] = grd.Racer.CarStateFlags;

            if (grd.Racer.User.CarPointer != null)
            {
                grd.Racer.User.CarPointer.SetActive(false);
            }

            grd.Racer.HavePropertiesUpdated = true;

            grd.Racer.Ignore = true;
        }

        // A fresh clock replaces any previous one; it only runs once RaceStart or the start-line
        // branch of Update resets and starts it.
        grd.Clock = new GhostViewerClock();

        // Needs CarPointer set here, unlike the guarded lookups above.
        grd.Racer.User.CarPointer.GetComponent<NetworkedCarPhysics>().ResetSteering();
    }

    /// <summary>
    /// Replaces every renderer's materials on the ghost car with translucent copies, taken from the
    /// cache or created and cached on first use.
    /// </summary>
    private void SetGhostMaterials(GameObject ghostCar)
    {
        MeshRenderer[] meshRenderers = ghostCar.GetComponentsInChildren<MeshRenderer>();

        foreach (MeshRenderer mr in meshRenderers)
        {
            Material[] ghostMaterials = new Material[mr.sharedMaterials.Length];
            for (int i = 0; i < mr.sharedMaterials.Length; i++)
            {
                Material originaltMaterial = mr.sharedMaterials[i];

                // On a miss TryGetValue writes null into the array slot, which the branch below
                // then fills with a new copy.
                if (!m_ghostMaterials.TryGetValue(originaltMaterial, out ghostMaterials[i]))
                {
                    //material isn't converted
                    if (originaltMaterial.name == "Shadow")
                    {
                        ghostMaterials[i] = new Material(Shader.Find("Env/Transparent/TexColorAlpha"));
                        ghostMaterials[i].CopyPropertiesFromMaterial(originaltMaterial);
                        Color col = ghostMaterials[i].GetColor("_Color");
                        col.a = 0.1f;
                        ghostMaterials[i].SetColor("_Color", col);
                    }
                    else
                    {
                        ghostMaterials[i] = new Material(Shader.Find("Custom/CarPaintGhost"));
                        ghostMaterials[i].CopyPropertiesFromMaterial(originaltMaterial);
                        ghostMaterials[i].SetFloat("_Alpha", 0.3f);
                    }
                    m_ghostMaterials.Add(originaltMaterial, ghostMaterials[i]);
                }
            }
            // The new array is assigned whole, since changing elements of the sharedMaterials
            // getter's result would not update the renderer.
            mr.sharedMaterials = ghostMaterials;
        }
    }

    /// <summary>
    /// Destroys every cached copy and empties the cache, so the next SetGhostMaterials builds new
    /// ones.
    /// </summary>
    public void ReleaseGhostMaterials()
    {
        foreach (KeyValuePair<Material, Material> item in m_ghostMaterials)
        {
            MonoBehaviour.Destroy(item.Value);
        }
        m_ghostMaterials.Clear();
    }


    /// <summary>
    /// Both are set by SetCameraToFollowGhost and cleared by OnReplaceGhostWithPlayer; Update's
    /// handover check needs both to be non-null.
    /// </summary>
    ClientRacer m_racerToFollow;
    CarLap m_ghostToFollow;

    /// <summary>
    /// Makes the ghost with actor number GhostToFollow visible and non-colliding, binds the camera
    /// to it, and makes it the counted racer instead of the local one. It keeps the local car's
    /// arrow for the fade-in in Update.
    /// </summary>
    private void SetCameraToFollowGhost(ClientRaceDataProvider dataProvider)
    {
        int localGhostToFollow = dataProvider.GhostToFollow;
        m_racerToFollow = dataProvider.ClientRacers.Find(cr => cr.User.ActorNumber == localGhostToFollow);
        if (m_racerToFollow != null && m_racerToFollow.User.CarPointer != null)
        {
            m_racerToFollow.SetCarStateFlag(GameData.CarStateFlags.DisableCollision | GameData.CarStateFlags.DisableVisibility, false);

            m_ghostToFollow = m_racerToFollow.User.CarPointer.GetComponent<CarLap>();

            DebugUtils.FatalAssert(m_ghostToFollow, "Cant find ghost to follow");
            m_ghostToFollow.SendMessage("SetColisionLayerMessage", CarCollisionEngine.ECollisionLayer.eNoCollide);

            m_ghostToFollow.SendMessage("ShowMessage", SendMessageOptions.DontRequireReceiver);

            CameraBinder.BindCameraTo(m_ghostToFollow);

            // The local racer is ignored while the ghost stands in for it;
            // OnReplaceGhostWithPlayer swaps these flags back.
            dataProvider.LocalRacer.Ignore = true;
            m_racerToFollow.Ignore = false;

            dataProvider.LocalRacer.User.CarPointer.SendMessage("SwitchToGhost", m_racerToFollow.User.CarPointer);

            CarControl cc = dataProvider.LocalRacer.User.CarPointer.GetComponent<CarControl>();

            m_ghostFollowArrow = cc.Arrow;
        }
        else
        {
            DebugUtils.LogWarn("Ghost race Logic: Ghost car NOT found!");
        }
    }

    public override void RaceStart(ClientRaceDataProvider dataProvider)
    {
        if (!m_onlyBeginAtStartLine)
        {
            for (int i = 0; i < m_racerGhostData.Count; i++)
            {
                // Without start-line gating, every clock starts at the trimmed start of its
                // recording as the race begins.
                m_racerGhostData[i].Clock.Reset(m_racerGhostData[i].GhostData.ScaledTrimStart);
                m_racerGhostData[i].Clock.Start();
            }
        }
    }

    /// <summary>
    /// Poses the actor's ghost at its current clock time, which moves the car, and appends clones
    /// of the frames passed on the way. It returns the time of the last element in target, or 0
    /// when the actor is unknown or target ends empty. The list is appended to, not cleared.
    /// </summary>
    public int CopyGhostFramesUpToCurrent(int actorNumber, List<GhostFrameData> target)
    {
        RacerGhostData rgd = m_racerGhostData.Find((RacerGhostData data) => data.Racer.User.ActorNumber == actorNumber);
        if (rgd != null)
        {
            rgd.SetTime(rgd.Clock.CurrentTime, target, true);

            if (target.Count > 0)
            {
                return target[target.Count - 1].Time;
            }
        }
        return 0;
    }

    public override void Update(ClientRaceDataProvider dataProvider)
    {
        if (dataProvider.RaceState == ERaceStates.Racing)
        {
            if (m_onlyBeginAtStartLine)
            {
                //Restart ghost clocks
                if (m_localRacer.CurrentLap == 1 && m_localRacerLastLap == 0)
                {
                    for (int i = 0; i < m_racerGhostData.Count; i++)
                    {
                        RacerGhostData rgd = m_racerGhostData[i];
                        // With LineStartTime 4200 and the local racer 150 into the lap when the
                        // change is seen, the clock restarts at 4350, so the ghost is as far past
                        // the line as the player.
                        rgd.LineStartTime += m_localRacer.CurrentLapTime;

                        rgd.Racer.SetCarStateFlag(GameData.CarStateFlags.DisableCollision | GameData.CarStateFlags.DisableVisibility, false);

                        //switch on visibility of ghosts!!
                        if (rgd.Racer.User.CarPointer != null)
                        {
                            rgd.Racer.User.CarPointer.SetActive(true);
                        }

                        rgd.Racer.Ignore = false;
                        rgd.Clock.Reset(rgd.LineStartTime);
                        rgd.Clock.Start();
                    }
                }

                m_localRacerLastLap = m_localRacer.CurrentLap;
            }

            for (int i = 0; i < m_racerGhostData.Count; i++)
            {
                RacerGhostData rgd = m_racerGhostData[i];
                if (rgd.Clock != null && rgd.Clock.IsRunning)
                {
                    // The clock is advanced with the recording's last timestamp as its argument,
                    // and the car is then posed at the clock's current time.
                    rgd.Clock.Update(rgd.GhostData.LastFrameTimeStamp);
                    rgd.SetTime(rgd.Clock.CurrentTime);
                }
            }

            //See if the user should switch to ghost car, in ghost_follow mode
            if (m_rgdToFollow != null && m_ghostToFollow != null && m_racerToFollow != null)
            {
                // A GhostReplaceTime of 0 means the handover happens at the followed ghost's last
                // recorded frame.
                int replaceTime = ChallengeContext.CurrentChallenge.GhostReplaceTime == 0 ? m_rgdToFollow.GhostData.GetLastFrameTime() : ChallengeContext.CurrentChallenge.GhostReplaceTime;

				// With replaceTime 10000 and the clock at 8500, the countdown is 1500 (clamped to
				// 0..3000), giving alpha 1 - 1500/3000 = 0.5; at 3000 or more remaining it is 0,
				// at 0 remaining it is 1.
				int replaceCountdown = replaceTime - m_rgdToFollow.Clock.CurrentTime;

                replaceCountdown = Mathf.Clamp(replaceCountdown, 0, c_ghostArrowFadeInTime);

                float alpha = 1f - replaceCountdown / (float)c_ghostArrowFadeInTime;
                m_ghostFollowArrow.Alpha = alpha;

                // The trigger adds ScaledTrimStart to the replace time. The handover clears
                // m_ghostToFollow, so this check fails on later frames and the handover runs once.
                if(m_rgdToFollow.Clock.CurrentTime >= replaceTime + m_rgdToFollow.GhostData.ScaledTrimStart)
                {
                    OnReplaceGhostWithPlayer(dataProvider.LocalRacer);
                }
            }
        }
        else if (dataProvider.RaceState == ERaceStates.ReadyToStart)
        {
            // Until the race starts, every ghost is held at its first frame each update.
            for (int i = 0; i < m_racerGhostData.Count; i++)
            {
                RacerGhostData rgd = m_racerGhostData[i];
                rgd.SetFirstFrame();
            }
        }
    }


    /// <summary>
    /// Destroys the disc objects and clears their slots, then frees the ghost material copies.
    /// </summary>
    public override void OnDestroy(ClientRaceDataProvider dataProvider)
    {
        if (m_targetDiscs != null)
        {
            for (int i = 0; i < m_targetDiscs.Length; i++)
            {
                if (m_targetDiscs[i] != null)
                {
                    GameObject.Destroy(m_targetDiscs[i].gameObject);
                    m_targetDiscs[i] = null;
                }
            }
        }
        ReleaseGhostMaterials();
    }

    /// <summary>
    /// Puts the local car where the followed ghost is, with the ghost's heading and speed. It hides
    /// the ghost, gives the counted-racer role back to the player, cross-fades the camera and
    /// copies the ghost's race state into the local racer. It needs m_ghostToFollow set and a
    /// LocalCarPositionSetter in the scene.
    /// </summary>
    public void OnReplaceGhostWithPlayer(ClientRacer localRacer)
    {
        NetworkedCarPhysics s_ghostPhysics = m_ghostToFollow.gameObject.GetComponent<NetworkedCarPhysics>();
        LocalCarPositionSetter s_positionSetter = Object.FindObjectOfType(typeof(LocalCarPositionSetter)) as LocalCarPositionSetter;
        if (s_ghostPhysics != null)
        {
            m_racerToFollow.SetCarStateFlag(GameData.CarStateFlags.DisableCollision | GameData.CarStateFlags.DisableVisibility, true);
            s_positionSetter.MoveCarToPosition(s_ghostPhysics.transform.position, s_ghostPhysics.transform.rotation);
            // The first force cancels the current velocity and the second sets forward times
            // Speed. A car moving at (3,0,4) with a ghost facing +z at speed 20 ends at (0,0,20).
            m_localUserCarBody.AddForce(-m_localUserCarBody.velocity, ForceMode.VelocityChange);
            m_localUserCarBody.AddForce(s_ghostPhysics.transform.forward * s_ghostPhysics.Speed, ForceMode.VelocityChange);

            m_ghostToFollow.SendMessage("HideMessage", SendMessageOptions.DontRequireReceiver);

            m_racerToFollow.Ignore = true;
            localRacer.Ignore = false;

            CameraBinder.BindCameraTo(new CrosfadeProgressProvider(m_ghostToFollow, m_localUserCarLap));

            // The local racer takes over the ghost's race progress and starts recording its time
            // from here.
            m_localRacer.Duplicate(m_racerToFollow);
            m_localRacer.RecordTime = true;

            m_localRacer.User.CarPointer.SendMessage("SwitchToPlayer", m_racerToFollow.User.CarPointer);

            m_ghostToFollow = null;
            m_racerToFollow = null;
            m_ghostFollowArrow = null;
        }
    }

    /// <summary>
    /// Camera progress source for the handover. It reports the player car's line, progress and
    /// position, and it blends the speed ratio from a fixed 0.5 to the car's real ratio over
    /// m_transitionLenght seconds from creation.
    /// </summary>
    private class CrosfadeProgressProvider : CarCamera.ITrackProgressProvider
    {
        private CarLap m_target;
        private float m_teoreticalMaxSpeed;
        private CarPhysicsNew m_carPhysics;
        private float m_startTime;
        private float m_transitionLenght = 2f;
        public CrosfadeProgressProvider(CarLap source, CarLap target)
        {
            m_target = target;

            m_carPhysics = m_target.gameObject.GetComponent<CarPhysicsNew>();
            // Without a CarPhysicsNew component the top speed is 0.
            m_teoreticalMaxSpeed = m_carPhysics != null ? m_carPhysics.GetTheoreticalTopSpeed(m_carPhysics.PhysicsData) : 0f;

            m_startTime = Time.time;
        }

        public void SetAttachedToCamera(bool isAttached)
        {
            m_target.gameObject.SendMessage("SetAttachedToCameraMessage", isAttached, SendMessageOptions.DontRequireReceiver);
        }

        public PolyLine CameraLine
        {
            get { return m_target.CenterLine; }
        }

        public float DistanceProgress
        {
            get { return m_target.DistanceProgress; }
        }

        public float SpeedRatio
        {
            // One second in, Ratio is 0.5, so at 60 of a 60 top speed this gives Lerp(0.5, 1, 0.5)
            // = 0.75.
            get { return Mathf.Lerp(0.5f, m_carPhysics.Speed / m_teoreticalMaxSpeed, Ratio); }
        }

        public Vector3 WorldPosition
        {
            get { return m_target.transform.position; }
        }

        public bool EndRace
        {
            get
            {
                // True only when a game session exists and the user owning the target car has
                // state Completed.
                UserState user = null;
                if (GameSession.IsValid)
                {
                    user = GameSession.Users.FindByCarPointer(m_target.gameObject);
                }

                return (user != null ? user.State == EUserState.Completed : false);
            }
        }

        private float Ratio
        {
            // Rises from 0 at creation to 1 after m_transitionLenght seconds and stays at 1.
            get { return Mathf.Clamp01((Time.time - m_startTime) / m_transitionLenght); }
        }
    }

    /// <summary>
    /// Returns null when the actor has no ghost information.
    /// </summary>
    public string GetGhostInfoString(int actorNumber, float startPosition, float endPosition, int lapCount)
    {
        string text = null;

        Challenge.GhostInformation ghostData;
        if (m_ghostRacers.TryGetValue(actorNumber, out ghostData))
        {
            text = GhostRacer.GetGhostInfoString(ghostData.Ghost.FrameData, startPosition, endPosition, lapCount);
        }

        return text;
    }

    /// <summary>
    /// Jumps every clock to its recording's last timestamp, poses the car on the last frame and
    /// pauses any clock still running.
    /// </summary>
    public void SetGhostsToEnd()
    {
        for (int i = 0; i < m_racerGhostData.Count; i++)
        {
            RacerGhostData rgd = m_racerGhostData[i];
            rgd.Clock.GoTo(rgd.GhostData.LastFrameTimeStamp);
            rgd.SetLastFrame();
            if (rgd.Clock.IsRunning)
            {
                rgd.Clock.TogglePause();
            }
        }
    }

    /// <summary>
    /// For a known actor, start is the ghost's TrimStart and end is its TrimEnd, or the last frame
    /// time when TrimEnd is 0. For an unknown actor start is 0 and end is the last time in frames,
    /// so frames must be non-empty then.
    /// </summary>
    public void GetTrimTimes(int actorNum, List<GhostFrameData> frames, out int start, out int end)
    {
        Challenge.GhostInformation ghostInfo;
        if (m_ghostRacers.TryGetValue(actorNum, out ghostInfo))
        {
            GhostRacer ghost = ghostInfo.Ghost;
            start = ghost.MetaData.TrimStart;
            end = ghost.MetaData.TrimEnd == 0 ? ghost.FrameData[ghost.FrameData.Count - 1].Time : ghost.MetaData.TrimEnd;
        }
        else
        {
            start = 0;
            end = frames[frames.Count - 1].Time;
        }
    }

    /// <summary>
    /// Harbours per Racer playback data
    /// </summary>
    private class RacerGhostData
    {
        public ClientRacer Racer { get; set; }
        public GhostRacer GhostData { get; set; }
        public int CurrentFrame { get; set; }
        /// <summary>
        /// Added to every requested time in SetTime.
        /// </summary>
        public int TimeOffset { get; set; }
        /// <summary>
        /// Start-line mode start time: set by ResetGhost, then shifted by Update when the local
        /// racer crosses the line.
        /// </summary>
        public int LineStartTime { get; set; }

        public GhostViewerClock Clock { get; set; }

        public void SetFirstFrame()
        {
            // Poses the car without collecting frames or adjusting steering.
            SetTime(GhostData.ScaledTrimStart, null, false);
        }

        public void SetLastFrame()
        {
            SetTime(GhostData.LastFrameTimeStamp, null, false);
        }

        /// <summary>
        /// Kept between calls because past the last frame SetTime extrapolates from the previous
        /// position.
        /// </summary>
        private Vector3 m_pos = Vector3.one;
        private Quaternion m_rot = Quaternion.identity;

        /// <summary>
        /// m_rot0 holds the earlier frame's rotation and is also passed to AdjustSteering.
        /// </summary>
        private Quaternion m_rot0 = Quaternion.identity;
        private Quaternion m_rot1 = Quaternion.identity;

        GhostPlaybackContext m_ghostPlaybackController;

        /// <summary>
        /// Finds the pair of frames around milliseconds + TimeOffset by a linear scan from the
        /// first frame. With frame times 0, 100 and 200 and a request of 150, the scan stops at f0
        /// = 100 and f1 = 200, giving ratio 0.5. Before the first frame the ratio is negative, but
        /// Mathf.Lerp and Quaternion.Slerp clamp it to 0. Past the last frame f1 is null and the
        /// pose is extrapolated.
        /// </summary>
        public void SetTime(int milliseconds, List<GhostFrameData> target = null, bool adjustSteering = true)
        {
            GameObject car = Racer.User.CarPointer;

            if (m_ghostPlaybackController == null)
            {
                // Looked up once and cached for later calls.
                m_ghostPlaybackController = car.GetComponent<GhostPlaybackContext>();
            }

            // The cached transform and rigidbody are refreshed whenever the racer's car object
            // changes.
            if (car != m_carData.CarPointer)
            {
                m_carData.CarPointer = car;
                m_carData.Transform = car.transform;
                m_carData.Rigidbody = car.rigidbody;
            }

            List<GhostFrameData> frames = GhostData.FrameData;

            if (frames.Count > 0)
            {
                int ms = milliseconds + TimeOffset;
                int i = 0;
                // When target is given, clones of frames 0 through i-1 are appended; f0 itself is
                // not.
                while (frames.Count > i + 1 && frames[i + 1].Time < ms)
                {
                    if (target != null)
                    {
                        target.Add(frames[i].Clone() as GhostFrameData);
                    }
                    ++i;
                }

                var f0 = frames[i];

                var f1 = frames.Count > i + 1 ? frames[i + 1] : null;

                if (f1 != null)
                {
                    float ratio = (float)(ms - f0.Time) / (float)(f1.Time - f0.Time);

                    m_pos.x = Mathf.Lerp(f0.PosX, f1.PosX, ratio);
                    m_pos.y = Mathf.Lerp(f0.PosY, f1.PosY, ratio);
                    m_pos.z = Mathf.Lerp(f0.PosZ, f1.PosZ, ratio);

                    m_rot0.x = f0.RotX;
                    m_rot0.y = f0.RotY;
                    m_rot0.z = f0.RotZ;
                    m_rot0.w = f0.RotW;

                    m_rot1.x = f1.RotX;
                    m_rot1.y = f1.RotY;
                    m_rot1.z = f1.RotZ;
                    m_rot1.w = f1.RotW;

                    m_rot = Quaternion.Slerp(m_rot0, m_rot1, ratio);

                    if (car != null)
                    {
                        // A car the camera follows is moved through its rigidbody; other cars have
                        // their transform set directly.
                        if (m_ghostPlaybackController == null || !m_ghostPlaybackController.CameraFollowing)
                        {
                            m_carData.Transform.position = m_pos;
                            m_carData.Transform.rotation = m_rot;
                        }
                        else
                        {//The car we're playing back is the one we're following in ghost mode, need to move via body...
                            m_carData.Rigidbody.position = m_pos;
                            m_carData.Rigidbody.rotation = m_rot;
                        }
                    }

                    Racer.PosX = m_pos.x;
                    Racer.PosY = m_pos.y;
                    Racer.PosZ = m_pos.z;
                    Racer.RotX = m_rot.x;
                    Racer.RotY = m_rot.y;
                    Racer.RotZ = m_rot.z;
                    Racer.RotW = m_rot.w;
                    Racer.VelX = Mathf.Lerp(f0.VelX, f1.VelX, ratio);
                    Racer.VelY = Mathf.Lerp(f0.VelY, f1.VelY, ratio);
                    Racer.VelZ = Mathf.Lerp(f0.VelZ, f1.VelZ, ratio);

                    // Speed from the interpolated velocity, used only for steering.
                    float currentSpeed = new Vector3(Racer.VelX, Racer.VelY, Racer.VelZ).magnitude;

                    // Steering is animated only when requested and wheel animation is enabled in
                    // the performance settings.
                    if (adjustSteering && ScaledPerformanceManager.CurrentSettings.CarAnimateWheels)
                    {
                        if (m_networkedCarPhysics == null)
                        {
                            m_networkedCarPhysics = car.GetComponent<NetworkedCarPhysics>();
                        }
                        m_networkedCarPhysics.AdjustSteering(m_rot0, new Vector3(f1.PosX - f0.PosX, f1.PosY - f0.PosY, f1.PosZ - f0.PosZ), currentSpeed);
                    }

                    Racer.Timestamp = GameSession.NetworkHandler.Timestamp;

                    {
                        // Handles the wrap across the line. With f0 at 0.98 and f1 at 0.02, d is
                        // -0.96, so a becomes 1.02. At ratio 0.5 Lerp gives 1.0, and % 1.0 gives
                        // 0.
                        float d = f1.NormalisedTrackPosition - f0.NormalisedTrackPosition;
                        float a = f1.NormalisedTrackPosition;
                        float b = f0.NormalisedTrackPosition;

                        if (d < -0.5f) a += 1.0f;
                        else if (d > 0.5f) b += 1.0f;

                        Racer.NormalisedTrackPosition = Mathf.Lerp(b, a, ratio) % 1.0f;
                    }
                }
                else //use a last frame if we can
                {
                    // Past the last frame, each call moves the position on by the last velocity
                    // times the fixed timestep. Rotation and track position stay as they were.
                    m_pos.x += Racer.VelX * Time.fixedDeltaTime;
                    m_pos.y += Racer.VelY * Time.fixedDeltaTime;
                    m_pos.z += Racer.VelZ * Time.fixedDeltaTime;

                    Racer.PosX = m_pos.x;
                    Racer.PosY = m_pos.y;
                    Racer.PosZ = m_pos.z;

                    if (car != null)
                    {
                        car.transform.position = m_pos;
                    }

                    Racer.Timestamp = GameSession.NetworkHandler.Timestamp;
                }
            }
        }

        //OPTIMISATION
        CarData m_carData = new CarData();
        /// <summary>
        /// Looked up on the first steering adjustment and reused afterwards.
        /// </summary>
        NetworkedCarPhysics m_networkedCarPhysics;

        /// <summary>
        /// Cache refreshed in SetTime whenever the racer's car object changes.
        /// </summary>
        class CarData
        {
            public GameObject CarPointer;
            public Transform Transform;
            public Rigidbody Rigidbody;
        }
    }
}
