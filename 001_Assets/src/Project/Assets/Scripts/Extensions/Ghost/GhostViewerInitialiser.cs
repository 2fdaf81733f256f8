/*
 * Boots a ghost replay viewer. Awake reads the track mapping XML into a lookup by track ID. It
 * then treats each command-line argument as a ghost file, reading its metadata and a
 * binary-serialized frame list, handing both to the data handler, and choosing the track scene
 * from the first metadata that maps to a known track. Start is a coroutine that loads the track
 * bundle, then the framework bundle, then the overlays, polling once a second for each. It then
 * spawns one car and one UserState per ghost and tells the data handler the scene is ready, while
 * OnGUI draws an animated loading label until then.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;

using System.Xml;
using UnityEngine;

using Master.Shared;
using Master.Operations;
using MF1ServerOperations.Shared.Race;
using MicroF1.GameData;

/// <summary>
/// An empty menu path keeps this component out of Unity's Add Component menu.
/// </summary>
[AddComponentMenu("")]
public class GhostViewerInitialiser : MonoBehaviour 
{
    private class TrackBundleData
    {
        public string FriendlyName { get; set; }
        public string SceneName { get; set; }
        public string Path { get; set; }
    }

    /// <summary>
    /// Limits which types BinaryFormatter may create while reading ghost files: a type name that
    /// does not resolve, or that IsAllowed rejects, throws SerializationException, which ends that
    /// file's Deserialize call.
    /// </summary>
    private sealed class GhostDataBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !IsAllowed(type))
            {
                throw new SerializationException(string.Format("Type [{0}] is not permitted in ghost data", typeName));
            }
            return type;
        }

        /// <summary>
        /// Arrays are judged by their element type, so GhostFrameData[] passes. A generic type
        /// passes only if its definition is List&lt;&gt; or lives in GhostFrameData's assembly and
        /// every type argument passes, so List&lt;GhostFrameData&gt; passes and
        /// Dictionary&lt;string, int&gt; fails on its definition. Anything else must be a
        /// primitive, an enum, string, decimal, DateTime or a type from GhostFrameData's assembly.
        /// </summary>
        private static bool IsAllowed(Type type)
        {
            if (type.IsArray)
            {
                return IsAllowed(type.GetElementType());
            }
            if (type.IsGenericType)
            {
                Type definition = type.GetGenericTypeDefinition();
                return (definition == typeof(List<>) || definition.Assembly == typeof(GhostFrameData).Assembly)
                    && type.GetGenericArguments().All(t => IsAllowed(t));
            }
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                || type == typeof(DateTime) || type.Assembly == typeof(GhostFrameData).Assembly;
        }
    }

    private const string c_trackIDCommandArg = "-trackid";

    /// <summary>
    /// Filled by ParseTrackMappingXML; a later entry with the same ID replaces an earlier one.
    /// </summary>
    private Dictionary<int, TrackBundleData> m_trackMappingDataLookup = new Dictionary<int, TrackBundleData>();

    [SerializeField]
    private TextAsset m_trackMappingData;
  
    [SerializeField]
    private SceneBundleProxy m_sceneProxy;
    [SerializeField]
    private SceneBundleProxy m_frameworkProxy;

    [SerializeField]
    private TrackOverlaysManager m_overlayManager;

    [SerializeField]
    private GhostViewerCarSetup m_carSetup;

    [SerializeField]
    private GhostViewerDataHandler m_dataHandler;

    private bool m_trackBundleLoaded = false;
    /// <summary>
    /// Stays false until Start has spawned every car; OnGUI shows the loading label while it is
    /// false.
    /// </summary>
    private bool m_sceneLoaded = false;

    private GameObject m_frameworkRoot = null;

    private Rect m_labelRect;
    private Rect m_boxRect;
    private GUIStyle m_labelStyle;

    void Awake()
    {
        GUIContent content = new GUIContent();
        content.text = "Loading...";
        m_labelStyle = new GUIStyle();
        m_labelStyle.alignment = TextAnchor.MiddleLeft;
        m_labelStyle.padding.left = 8;
        m_labelStyle.fontSize = 32;
        m_labelStyle.normal.textColor = Color.white;
        // Measured with three dots, the longest text OnGUI draws, so the animated label always
        // fits.
        Vector2 size = m_labelStyle.CalcSize(content);
        
        m_labelRect = new Rect(Screen.width/2 - size.x/2, Screen.height/2 - size.y/2, size.x, size.y);
        // The box is the label rect grown by 4 pixels on each side, both centred on the screen
        // size at Awake time.
        m_boxRect = new Rect(Screen.width/2 - size.x/2 - 4, Screen.height/2 - size.y/2 - 4, size.x + 8, size.y + 8);

        if(m_trackMappingData != null)
        {
            // Must run before the ghost loop, because GetTrackName reads the lookup; without the
            // asset the lookup stays empty and no track can be matched.
            ParseTrackMappingXML();
        }
        
        string[] args = System.Environment.GetCommandLineArgs();

        //see if a track ID has been specified in the args - DEV ONLY
        int cmdTrackID = GetTrackIDFromCmdArgs(args);
                
        string trackName = string.Empty;                
        if(args.Length > 1)
        {
            // Loading args in reverse order for Ghost on Ghost testing, where both are loaded, but the first 
            // loaded is supposed to be treated as the local users data. To combat this, we load that last,
            // which will result in overwriting any data loaded after it. Tested in bundle viewer as the ghosts
            // would change all their properties live during the test (teams, colours, etc);
            for (int i = args.Length - 1; i > 0 ; i--)
            {
                if(args[i] == "-enableTrimming")
                {
                    m_dataHandler.ShowTrimmingGUI = true;
                }
                else
                {
                    // Any argument other than -enableTrimming, including -trackid and its value,
                    // is tried as a ghost file; one that cannot be opened or read throws, and the
                    // catch logs it and moves on.
                    string filePath = args[i];
                    Debug.Log(string.Format("Loading ghost at path [{0}]", filePath));

                    try
                    {
                        FileStream ghostFileStream = new FileStream(filePath, FileMode.Open);
                        GhostMetaData metaData = new GhostMetaData(ghostFileStream);
                        
                        BinaryFormatter formatter = new BinaryFormatter();
                        formatter.Binder = new GhostDataBinder();
                        // The formatter carries on from the stream's current position, so the
                        // frame list is read after whatever the GhostMetaData constructor consumed
                        // from the same stream; a payload of another allowed type gives null
                        // through the as cast.
                        List<GhostFrameData> ghostData = formatter.Deserialize(ghostFileStream) as List<GhostFrameData>;
                        
						m_dataHandler.AddGhostData(ghostData, metaData);

                        //Get the track to be loaded from the first metadata
                        if(string.IsNullOrEmpty(trackName))
                        {
                            // GetTrackName returns an empty string when neither the metadata's
                            // track ID nor the -trackid value is in the lookup, so the next file
                            // gets a chance; the first non-empty name wins and also sets the scene
                            // proxy's path and scene name.
                            trackName = GetTrackName(metaData, cmdTrackID);
                        }

                    }
                    catch (Exception e)
                    {
                        Debug.Log(e);
                    }
                }

            }
        }
        
        m_dataHandler.SetMetadata(trackName);

        m_trackBundleLoaded = false;
        m_frameworkRoot = null;
    }

    /// <summary>
    /// Runs after Awake, so the scene proxy already holds the path chosen by GetTrackName when the
    /// track bundle is instantiated.
    /// </summary>
    public IEnumerator Start()
    {
        // Must come first: the race state and network handler read on the next lines come from the
        // session this creates.
        GhostViewerManager.Instance.SetupSession();
        GameSession.RaceState = GameSession.AvailableRaceState[0];

        // The data handler uses the static game session network handler (it has to, no injection point) so we just
        // tell it to grab the reference to the static version
        m_dataHandler.NetworkHandler = GameSession.NetworkHandler as GhostViewerNetworkHandler;
              
        this.m_sceneProxy.Instantiate(BundleLoaded);
        
        // Polls once a second, so each stage can add up to a second of delay after its callback
        // fires.
        while(!m_trackBundleLoaded)
        {
            yield return new WaitForSeconds(1);
        }
                
        this.m_frameworkProxy.Instantiate(FrameworkLoaded);

        while(m_frameworkRoot == null)
        {
            yield return new WaitForSeconds(1);
        }

		m_overlayManager.LoadOverlays(ProjectConfig.OverlaysPath + '/' + m_sceneProxy.SceneData.SceneName);
		while (!m_overlayManager.AllOverlaysLoaded())
		{
			yield return new WaitForSeconds(1);
		}
        
        CarSpawner spawner = m_frameworkRoot.GetComponentInChildren<CarSpawner>();

        LicensedTeam team = new LicensedTeam();
        team.LicensedTeamID = 2;
        team.DisplayName = "Mclaren";
        team.LogoName = "Mclaren";
        team.CarID = 2;
        team.QuestID = 52;
        team.LicensedTeamMask = 2;
        team.PrefabName = "Mc1_x2_Lod";
		
        CarPhysicsProperties.Data handling = new CarPhysicsProperties.Data();

		foreach (GhostViewerDataHandler.Ghost ghost in m_dataHandler.Ghosts)
		{
            // Needs a CarSpawner under the framework root; each ghost gets its own car and
            // UserState, linked through ghost.User and user.CarPointer, all with the same fixed
            // team and default handling.
            GameObject playerCar = spawner.SpawnCar(team, 0, m_carSetup, 1, handling);

            UserState user = new UserState();
            GameSession.Users.__Add(user);

            user.ActorNumber = ghost.ActorNumber;
            user.IsLocalUser = false;
            user.CarPointer = playerCar;
            ghost.User = user;

            NetworkedCar nwCar = playerCar.GetComponent<NetworkedCar>();
            if (nwCar != null)
            {
                nwCar.UpdateQueue = user.CarStateUpdateQueue;
                nwCar.OutgoingState = user.OutgoingCarState;
                nwCar.IsLocal = user.IsLocalUser;
                nwCar.ActorNumber = user.ActorNumber;

                nwCar.SetCarState(user);

                nwCar.IsGhost = user.IsGhost;
            }

            user.State = EUserState.Racing;          
        }
          
        GameSession.Users.LocalUser.State = EUserState.Racing;

        GhostTrackLoaded();

        m_sceneLoaded = true;
        // data handling can start now we're loaded and all cars are in game
        m_dataHandler.SceneLoaded();
    }

    public void OnGUI()
    {
        if(!m_sceneLoaded)
        {
			string loadingString = "Loading";

			// Gives 0 to 3 dots, one more every 200 ms over an 800 ms cycle; a tick count of 1450
			// leaves 650, giving 3 dots. A wrapped, negative TickCount gives zero or less, so no
			// dots are drawn.
			int numDots = ((System.Environment.TickCount % 800) / 200);
			for (int i = 0; i < numDots; i++)
			{
				loadingString += ".";
			}

			GUI.Box(m_boxRect, string.Empty);
			GUI.Label(m_labelRect, loadingString, m_labelStyle);
        }
    }
        
    private void BundleLoaded(GameObject root, params object[] parameters)
    {
        m_trackBundleLoaded = true;
    }

    /// <summary>
    /// Start stops waiting once this is non-null and searches it for the CarSpawner.
    /// </summary>
    private void FrameworkLoaded(GameObject root, params object[] parameters)
    {
        m_frameworkRoot = root;
    }

    /// <summary>
    /// Expects a root element whose child elements each hold trackID, trackSceneName, trackPath and
    /// friendlyName; other children are ignored, an entry without trackID is dropped, and a
    /// non-numeric trackID makes int.Parse throw out of Awake.
    /// </summary>
    private void ParseTrackMappingXML()
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(this.m_trackMappingData.text);

        foreach (XmlElement trackNode in doc.DocumentElement.ChildNodes)
        {
            int trackID = -1;
            TrackBundleData trackData = new TrackBundleData();

            foreach (XmlElement node in trackNode.ChildNodes)
            {
                switch(node.Name)
                {
                    case "trackID":
                        trackID = int.Parse(node.InnerText);
                        break;
                    case "trackSceneName":
                        trackData.SceneName = node.InnerText;
                        break;
                    case "trackPath":
                        trackData.Path = node.InnerText;
                        break;
                    case "friendlyName":
                        trackData.FriendlyName = node.InnerText;
                        break;
                    default:
                        break;
                }
            }

            if(trackID != -1)
            {
                m_trackMappingDataLookup[trackID] = trackData;
            }
        }
    }

    private void GhostTrackLoaded()
    {
        //This is a workaround because the CarSpawner releases the RaceState, then control is handed over to the local User 
        //in LocalUser.Awake before the Track has been loaded, so the ramp is never registered.
        CarLapSplineProgressor[] progressors = FindObjectsOfType(typeof(CarLapSplineProgressor)) as CarLapSplineProgressor[];
        // With no progressor or several, no OnTrackLoaded message is sent.
        if(progressors.Length == 1)
        {
            // the CarLapSplineProgressor needs to be told that our course is loaded and it can do whatever it needs to tell the spline
            // controller to load our start lap properly rather than assuming that the course will always be loaded and kicking it off
            // in Start()
            progressors[0].gameObject.SendMessage("OnTrackLoaded");
        }
    }

    /// <summary>
    /// The metadata's track ID wins over the command-line ID; when neither is in the lookup the
    /// result is empty and the scene proxy is left unchanged. Only null metadata selects the
    /// hard-coded fallback track.
    /// </summary>
    private string GetTrackName(GhostMetaData metaData, int cmdTrackID)
    {
        if(metaData != null)
        {
            TrackBundleData trackData;
            if(m_trackMappingDataLookup.TryGetValue(metaData.TrackID, out trackData))
            {
                m_sceneProxy.SceneData.Path = trackData.Path;
                m_sceneProxy.SceneData.SceneName = trackData.SceneName;
                
                return trackData.FriendlyName;
            }
            // for testing purposes if we have no GP ghost data we can grab a track ID off the args and load that if it exists
            // so this *should* only apply within the editor or bundle playback viewer
            else if(m_trackMappingDataLookup.TryGetValue(cmdTrackID, out trackData))
            {
                m_sceneProxy.SceneData.Path = trackData.Path;
                m_sceneProxy.SceneData.SceneName = trackData.SceneName;
                
                return trackData.FriendlyName;
            }
        }
        else
        {
            Debug.LogWarning(string.Format("Could not get data for track with ID : {0}. Loading Castle Hill", cmdTrackID));
            m_sceneProxy.SceneData.Path = "Levels/Environment_A_Route_03.unity3d";
            m_sceneProxy.SceneData.SceneName = "Environment_A_Route_03";
            return "Castle Hill (A3)";
        }

        return string.Empty;
    }

    /// <summary>
    /// Returns the integer after the first -trackid, or -1 when the flag is missing, is last or is
    /// followed by a non-number. For example, "app -trackid 7 x.ghost" gives 7, while "app x.ghost
    /// -trackid" gives -1 because the loop stops one short of the end.
    /// </summary>
    private int GetTrackIDFromCmdArgs(string[] args)
    {
        int trackID = -1;
        for (int i = 0; i < args.Length - 1; i++)
        {
            if (args[i].ToLower() == c_trackIDCommandArg)
            {
                if(int.TryParse(args[i + 1], out trackID))
                {
                    break;
                }
                else
                {
                    trackID =  -1;
                    break;
                }
            }
        }

        return trackID;
    }

    /// <summary>
    /// While the local user is racing, sends a made-up position for it through
    /// SendFakePositionUpdateData. Each call advances the normalised position by 0.002 after using
    /// it and wraps past 1, so 0.999 becomes 0.001.
    /// </summary>
    private void PositionUpdatesTest()
    {
        if (GameSession.Users.LocalUser.State == EUserState.Racing)
        {
            if (gvnh == null)
            {
                gvnh = GameSession.NetworkHandler as GhostViewerNetworkHandler;
            }
            NormalCarData carData = new NormalCarData();
            carData.NormalisedTrackPosition = normPos;
            carData.Timestamp = gvnh.Timestamp;
            normPos += 0.002f;
            if (normPos >= 1f)
                normPos -= 1.0f;
            SmallCarPacket packet = new SmallCarPacket();
            UserState user = GameSession.Users.LocalUser;

            Hashtable users = new Hashtable();
            users.Add(user.ActorNumber, packet.ToHashtable(carData));

            gvnh.SendFakePositionUpdateData(users);
        }
    }

    float normPos = 0f;

    GhostViewerNetworkHandler gvnh = null;

    private static Dictionary<string, int> ds;
}
