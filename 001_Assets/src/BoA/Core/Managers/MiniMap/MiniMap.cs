/*
 * Draws an overhead minimap. A second orthographic camera follows the game camera from above. Each
 * car of a user in GameSession gets a tinted plane on the Minimap layer, and that plane tracks the
 * car's nearest point on the track. Update does nothing until a GhostRaceLogic is found. After
 * that, each frame it calls Setup to sync planes with GameSession.Users, adding new cars through
 * AddCar and CreateCarPlane and removing vanished ones through RemoveCar. It then moves the camera
 * and places each plane with UpdateCarOnMap. CreateCarPlane reads the GhostRaceLogic's
 * DataProvider, so planes can only be made once it is found.
 */
using UnityEngine;
using System.Collections.Generic;

public class MiniMap : MonoBehaviour
{
    /// <summary>
    /// The camera the minimap follows; while it is null Update returns at once, so nothing is set
    /// up, moved or placed.
    /// </summary>
    [SerializeField]
    public Camera GameCam;

    /// <summary>
    /// Overhead minimap camera; Setup places its viewport and SetupFollowCam sets its orthographic
    /// size.
    /// </summary>
    public Camera Cam;

	public GameObject PlayerIndicator;

    /// <summary>
    /// Prefab for a non-local car; the ghost being followed gets PlayerIndicator and PlayerColour
    /// instead.
    /// </summary>
    public GameObject GhostIndicator;

    public Color PlayerColour = new Color(1, 0, 0, 1);
    public Color AIColour = new Color(0, 0, 1, 1);
	public Color NetworkPlayerColour = new Color(1, 1, 1, 1);

    public float OrthoFollowSize = 300;
    public float OrthoSize = 800;

    public float TrackZOffset;
    /// <summary>
    /// Base height: the camera sits at TrackYOffset + 500 and car planes at TrackYOffset + 10 plus
    /// their own offset, so with the default 200 the camera is at 700 and planes start at 210.
    /// </summary>
    public float TrackYOffset = 200;

    [SerializeField]
    private bool m_FollowCar = true;

    public bool FollowCar
    {
        get
        {
            return m_FollowCar;
        }
        // Setting it reapplies OrthoFollowSize to the minimap camera.
        set
        {
            m_FollowCar = value;
            SetupFollowCam();
        }
    }

    /// <summary>
    /// Maps each car GameObject to its plane; Setup compares this set with GameSession.Users to
    /// decide which cars to add or remove.
    /// </summary>
    private Dictionary<GameObject, CarPlane> m_allCarPlanes = new Dictionary<GameObject, CarPlane>();
    /// <summary>
    /// Scratch buffer for keys to remove, since the dictionary cannot change while it is
    /// enumerated; at most 24 removals happen per Setup call and any others wait for a later frame.
    /// </summary>
    private GameObject[] m_carPlanesToRemove = new GameObject[24];

    private Vector3 m_PlaneScale;
    private CarPlane m_PlayerCarPlane;
    private List<CarPlane> m_AICarPlanes;
    private List<CarPlane> m_NetworkPlayerCarPlanes;

	private GhostRaceLogic m_ghostRaceLogic;
    private Challenge m_currentChallenge;

	private bool m_visible = true;

    public bool Visible
	{
		get
		{
			return m_visible;
		}
		// Toggles every child MeshRenderer at once; car plane renderers are recomputed each frame
		// in UpdateCarOnMap from this flag.
		set
		{
			m_visible = value;
			MeshRenderer[] l_meshRenderers = gameObject.GetComponentsInChildren<MeshRenderer>();
			foreach(MeshRenderer l_renderer in l_meshRenderers)
			{
				l_renderer.enabled = value;
			}
		}
	}

    private void Start()
    {
        m_FollowCar = true;
        SetupFollowCam();

        // Shadows are turned off and the child named Plane loses its collider, so the map geometry
        // neither casts or receives shadows nor takes part in physics.
        MeshRenderer[] l_meshRenderers = gameObject.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer l_renderer in l_meshRenderers)
        {
            l_renderer.castShadows = false;
            l_renderer.receiveShadows = false;
        }

        Transform planeMesh = gameObject.transform.FindChild("Plane");
        if (planeMesh && planeMesh.gameObject.collider)
        {
            planeMesh.gameObject.collider.enabled = false;
        }

        // Update iterates these lists, so they must exist before the first frame that reaches the
        // plane updates.
        m_AICarPlanes = new List<CarPlane>();
        m_NetworkPlayerCarPlanes = new List<CarPlane>();
    }

    /// <summary>
    /// Destroys each instantiated plane object held in the dictionary.
    /// </summary>
    void OnDestroy()
    {
        if (m_allCarPlanes.Count > 0)
        {
            IEnumerable<CarPlane> l_carPlanes = m_allCarPlanes.Values;
            foreach (CarPlane l_plane in l_carPlanes)
            {
                Destroy(l_plane.m_Plane);
                l_plane.m_Plane = null;
            }
        }
    }
	
	private void Setup()
    {
        if (GameCam)		
        {
            // Turn minimap camera off for the main camera
            GameCam.cullingMask &= ~(1 << LayerMask.NameToLayer("Minimap"));

            // The viewport is a 250 by 250 area on a 1024 by 768 reference screen, centred at the
            // bottom: width 0.244, x = 0.5 - 0.122 = 0.378, height 0.326.
            float rectSize = 250.0f / 1024.0f;
            float normY = 250.0f / 768.0f;
            Cam.camera.rect = new Rect(0.5f - (rectSize / 2.0f), 0, rectSize, normY);
        }

        if (GameSession.Users == null)
        {
            return;
        }

        // Runs every frame: a car already in the dictionary keeps its plane, and an unknown car
        // gets a new one.
        for (int id = 0; id < GameSession.Users.Count; id++)
        {
            IUserState user = GameSession.Users[id];
            if (user.CarPointer != null)
            {
                CarPlane plane;
                if (m_allCarPlanes.TryGetValue(user.CarPointer, out plane))
                {
                    plane.m_carHasLeft = false;
                }
                else
                {
                    AddCar(user);
                }
            }
        }

        // Remove all car planes that don't have matching users in the game session
        if (GameSession.Users.Count != m_allCarPlanes.Count)
        {
            // Keys are gathered first and removed after the loop because RemoveCar changes the
            // dictionary; each buffer slot is then cleared so no stale reference is held.
            int removeCount = 0;
            foreach (var entry in  m_allCarPlanes)
            {
                if (GameSession.Users.FindByCarPointer(entry.Key) == null &&
                    removeCount < m_carPlanesToRemove.Length)
                {
                    m_carPlanesToRemove[removeCount++] = entry.Key;
                }
            }

            for (int i = 0; i < removeCount; ++i)
            {
                RemoveCar(m_carPlanesToRemove[i]);
                m_carPlanesToRemove[i] = null;
            }
        }
    }

    private void SetupFollowCam()
    {
        Cam.camera.orthographicSize = OrthoFollowSize;
    }

    private void AddCar(IUserState user)
    {
		GameObject l_PlayerCar = user.CarPointer;
		
        CarPlane carPlane = null;

        // A local user replaces any earlier player plane; every other user is handled as a network
        // player.
        if (user.IsLocalUser)
        {
            if (m_PlayerCarPlane != null)
                Destroy(m_PlayerCarPlane.m_Plane);

            carPlane = CreateCarPlane(l_PlayerCar, PlayerColour, user, PlayerIndicator);
            // Player's plane will always be up
            carPlane.m_offset = new Vector3(0.0f, 20, 0.0f);

            m_PlayerCarPlane = carPlane;
        }
        else
        {                     
            carPlane = CreateCarPlane(l_PlayerCar,m_ghostRaceLogic.DataProvider.GhostToFollow == user.ActorNumber ? PlayerColour : NetworkPlayerColour,user, m_ghostRaceLogic.DataProvider.GhostToFollow == user.ActorNumber ? PlayerIndicator : GhostIndicator);
            // Each network plane is raised by its ActorNumber (actor 3 sits 3 units above the
            // base), so overlapping planes of different actors lie at different heights.
            carPlane.m_offset = new Vector3(0, (float)(user.ActorNumber), 0);
            m_NetworkPlayerCarPlanes.Add(carPlane);
        }

        if (carPlane != null)
        {
            m_allCarPlanes.Add(l_PlayerCar, carPlane);
        }
    }

    /// <summary>
    /// Looks for the plane in the player slot, then the network list, then the AI list, and
    /// destroys both its copied material and its object.
    /// </summary>
    private void RemoveCar(GameObject car)
    {
        m_allCarPlanes.Remove(car);

        CarPlane plane = null;
        if (m_PlayerCarPlane != null && m_PlayerCarPlane.m_Car == car)
        {
            plane = m_PlayerCarPlane;
            m_PlayerCarPlane = null;
        }
        else
        {
            plane = m_NetworkPlayerCarPlanes.Find((CarPlane networkPlane)=>{ return networkPlane.m_Car == car; });
            if (plane != null)
            {
                m_NetworkPlayerCarPlanes.Remove(plane);
            }
            else
            {
                plane = m_AICarPlanes.Find((CarPlane networkPlane) => { return networkPlane.m_Car == car; });
                if (plane != null)
                {
                    m_AICarPlanes.Remove(plane);
                }
            }
        }

        DebugUtils.Assert(plane != null, "MiniMap.RemoveCar failed to find CarPlane instance to remove");
        if (plane != null)
        {
            Destroy(plane.m_Plane.renderer.material);
            Destroy(plane.m_Plane);            
        }
    }

    /// <summary>
    /// Per-car record linking the car, its lap tracker, ghost controller, racer entry and the map
    /// plane drawn for it.
    /// </summary>
    private class CarPlane
    {
        public GameObject m_Car;
        public CarLap m_carLap;
        public GhostVisibilityController m_ghostController;
        public GameObject m_Plane;
        public Vector3 m_offset = Vector3.zero;
        public bool m_carHasLeft;
        public ClientRacer m_clientRacer;
    }

    private CarPlane CreateCarPlane(GameObject l_PlayerCar, Color l_Color, IUserState l_userState, GameObject l_planePrefab)
    {
        CarPlane carPlane = new CarPlane();
        carPlane.m_Car = l_PlayerCar;
        // Inactive children are searched too; the first CarLap is used, or null, in which case
        // UpdateCarOnMap keeps the plane hidden.
        CarLap[] carLaps = l_PlayerCar.GetComponentsInChildren<CarLap>(true);
        carPlane.m_carLap = carLaps.Length > 0 ? carLaps[0] : null;
        carPlane.m_ghostController = l_PlayerCar.GetComponentInChildren<GhostVisibilityController>() as GhostVisibilityController;
        carPlane.m_Plane = GameObject.Instantiate(l_planePrefab) as GameObject;
        carPlane.m_Plane.transform.parent = this.gameObject.transform;
        // The material is copied before tinting, so _TintColor changes only this plane and not the
        // prefab's shared material; RemoveCar frees the copy.
        carPlane.m_Plane.renderer.material = new Material(carPlane.m_Plane.renderer.material);
        carPlane.m_Plane.renderer.material.SetColor("_TintColor", l_Color);
        carPlane.m_Plane.renderer.castShadows = false;
        carPlane.m_Plane.renderer.receiveShadows = false;
        if (carPlane.m_Plane.collider)
        {
            carPlane.m_Plane.collider.enabled = false;
        }
        // Setup removes the Minimap layer from GameCam's culling mask, so only the minimap camera
        // shows the plane.
        carPlane.m_Plane.layer = LayerMask.NameToLayer("Minimap");

		carPlane.m_clientRacer = m_ghostRaceLogic.DataProvider.ClientRacerMap[l_userState.ActorNumber];

        return carPlane;
    }
	
	private void Update()
	{
		if(GameCam == null)
		{
			return;
		}

        // The GhostRaceLogic is looked up again when the current challenge changes, so the logic
        // of a new challenge is picked up.
        if (m_ghostRaceLogic == null || m_currentChallenge != ChallengeContext.CurrentChallenge)
        {
			m_ghostRaceLogic = FindObjectOfType( typeof(GhostRaceLogic) ) as GhostRaceLogic;
            m_currentChallenge = ChallengeContext.CurrentChallenge;
        }

		if(m_ghostRaceLogic != null)
		{
			Setup();
		}
		else
		{
			return;
		}

		Transform thisTransform = Cam.transform;
		Transform gameTransform = GameCam.transform;
		
		// The camera takes the game camera's x and z, rises to TrackYOffset + 500 and shifts by
		// TrackZOffset; a pitch of 90 looks straight down while keeping the game camera's yaw, so
		// the map turns with the view.
		thisTransform.position = new Vector3(gameTransform.position.x, 0.0f, gameTransform.position.z);
        thisTransform.position += new Vector3(0.0f, TrackYOffset + 500, TrackZOffset);
        Quaternion rot = Quaternion.Euler(new Vector3(90.0f, gameTransform.eulerAngles.y, gameTransform.eulerAngles.z));
		thisTransform.rotation = rot;
        // The size is reapplied every frame, so a change to OrthoFollowSize takes effect on the
        // next frame.
        SetupFollowCam();

        // Update player's car
        if (m_PlayerCarPlane != null)
        {
            UpdateCarOnMap(m_PlayerCarPlane);
        }

        // Update Ai cars
        for (int i = 0; i < m_AICarPlanes.Count; ++i)
        {
            CarPlane carPlane = m_AICarPlanes[i];
            UpdateCarOnMap(carPlane);    
        }

        // Update network player cars
        for (int i = 0; i < m_NetworkPlayerCarPlanes.Count; ++i)
        {
            CarPlane carPlane = m_NetworkPlayerCarPlanes[i];
            UpdateCarOnMap(carPlane);    
        }
	}

    /// <summary>
    /// A plane shows only if the car is active, has a CarLap, and has either no ghost controller or
    /// an active ghost; it also stays hidden when Visible is false or the racer is ignored.
    /// </summary>
    private void UpdateCarOnMap(CarPlane l_CarPlane)
    {
        GameObject car = l_CarPlane.m_Car;
        if (car && l_CarPlane.m_Plane)
        {
            CarLap carLap = l_CarPlane.m_carLap;

            if (car.activeInHierarchy &&
                carLap != null)
            {
                if (l_CarPlane.m_ghostController == null || l_CarPlane.m_ghostController.GhostActive)
                {
                    l_CarPlane.m_Plane.renderer.enabled = m_visible && !l_CarPlane.m_clientRacer.Ignore;

                    Transform planeTransform = l_CarPlane.m_Plane.transform;
                    Vector3 planePosition = carLap.NearestPoint;
                    // Y is zeroed so the height comes only from offsets: with the defaults, the
                    // local player's plane sits at 200 + 10 + 20 = 230.
                    planePosition.Scale(new Vector3(1, 0, 1));
                    planeTransform.position = planePosition + new Vector3(0, TrackYOffset + 10, TrackZOffset) + l_CarPlane.m_offset;
                }
                else
                {
                    l_CarPlane.m_Plane.renderer.enabled = false;
                }
            }
            else
            {
                l_CarPlane.m_Plane.renderer.enabled = false;
            }
        }        
    }
}
