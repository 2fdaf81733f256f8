/*
 * Fills one collection frame in the UI. Awake finds the locked and unlocked screens, their driver,
 * flag and steering widgets, a model spawn point and every localised label (inactive ones
 * included), then shows the frame as locked. RefreshContents fills the frame from a Collection: it
 * first releases what the previous collection loaded, then picks a driver, team-texture or
 * team-name layout and writes statistics into labels chosen by their GameObject name.
 * DisposeResources, which OnDestroy also runs, unloads the texture and the spawned model the
 * current collection brought in and forgets that collection.
 */
using UnityEngine;

public class CollectionFrameController : MonoBehaviour
{
    /// <summary>
    /// Read as regular expressions, these word-boundary anchors stop the locked pattern from
    /// matching a child named with "unlocked", because there is no boundary between its "n" and
    /// "l".
    /// </summary>
    private const string c_lockedPanelName = @"\blocked\b";
    private const string c_unlockedPanelName = @"\bunlocked\b";
    private const string c_flagSpriteName = @"Country_Flag";
    private const string c_driverSpriteName = @"Driver_Pic";
    private const string c_steeringSpriteName = @"SteeringWheel";
    private const string c_helmetTransformName = @"HelmetNode";

    [SerializeField]
    private string m_collectionID = null;
    private Transform m_transform = null;
    private TransformFrameProvider m_frameProvider = null;
    private UIPanel m_mainPanel = null;
    private Transform m_lockedScreen = null;
    private Transform m_unlockedScreen = null;
    private Transform m_spawnPoint = null;
    private UISprite m_driverSprite = null;
    private UISprite m_driverLockedSprite = null;
    private UISprite m_flagSprite = null;
    private UISprite m_flagLockedSprite = null;
    private UITexture m_steeringTexture = null;
    private UILabelLocalised[] m_labels = null;
    private HighResCarIndex m_hiresCarIndex = null;

    /// <summary>
    /// Starts true and changes only through the Locked setter.
    /// </summary>
    private bool m_lockedStatus = true;
    /// <summary>
    /// The collection whose texture and model are loaded right now. DisposeResources unloads
    /// through this field and then sets it to null, so null means there is nothing to release.
    /// </summary>
    private Collection m_currentCollection = null;

    public string CollectionID
    {
        get { return m_collectionID; }
    }

    public Transform SpawnPoint
    {
        get { return m_spawnPoint; }
    }

    public bool Locked
    {
        get 
        {
            return m_lockedStatus; 
        }

        set
        {
            // The setter works only when both screens were found; otherwise the stored status and
            // the screens stay as they were. Showing one screen always hides the other.
            if(m_lockedScreen != null && m_unlockedScreen != null)
            {
                m_lockedStatus = value;
                NGUITools.SetActiveSelf(m_lockedScreen.gameObject, value);
                NGUITools.SetActiveSelf(m_unlockedScreen.gameObject, !value);
            }
        }
    }

    public TransformFrameProvider FrameProvider
    {
        get { return m_frameProvider; }
    }

    public UIPanel Panel
    {
        get { return m_mainPanel; }
    }

    void Awake()
    {
        Transform spriteObject = null;
        m_transform = transform;
        m_frameProvider = GetComponentInChildren<TransformFrameProvider>();
        // Needs a TransformFrameProvider child that carries a Camera; that camera is switched off
        // when the frame starts.
        m_frameProvider.GetComponent<Camera>().enabled = false;
        m_mainPanel = GetComponentInChildren<UIPanel>();

        // We try to find screens
        m_lockedScreen = m_transform.FindChildByRegex(c_lockedPanelName);
        m_unlockedScreen = m_transform.FindChildByRegex(c_unlockedPanelName);

        // Widgets are looked up only when both screens exist, so if either is missing every sprite
        // and texture field stays null. The driver sprite is looked up under each screen, but the
        // flag and steering widgets only under the unlocked one. The steering texture may sit on
        // any child of its node.
        if(m_unlockedScreen != null && m_lockedScreen != null)
        {
            spriteObject = m_unlockedScreen.FindChildByRegex(c_driverSpriteName);
            m_driverSprite = spriteObject != null ? spriteObject.GetComponent<UISprite>() : null;

            spriteObject = m_lockedScreen.FindChildByRegex(c_driverSpriteName);
            m_driverLockedSprite = spriteObject != null ? spriteObject.GetComponent<UISprite>() : null;

            spriteObject = m_unlockedScreen.FindChildByRegex(c_flagSpriteName);
            m_flagSprite = spriteObject != null ? spriteObject.GetComponent<UISprite>() : null;

            spriteObject = m_unlockedScreen.FindChildByRegex(c_steeringSpriteName);
            m_steeringTexture = spriteObject != null ? spriteObject.GetComponentInChildren<UITexture>() : null;
        }

        // We try to find models spawn point
        m_spawnPoint = m_transform.FindChildByRegex(c_helmetTransformName);

        // We find translatable labels
        m_labels = GetComponentsInChildren<UILabelLocalised>(true);

        // We are on lock 
        Locked = true;
    }

    /// <summary>
    /// Releases the loaded texture and model when the frame is destroyed; with no collection
    /// loaded, nothing happens.
    /// </summary>
    void OnDestroy()
    {
        DisposeResources();
    }

    /// <summary>
    /// Must run after Awake, because it uses the widgets and labels Awake found. Which layout is
    /// used depends on LicensedTeam and DriverID, and CareerInfo chooses between career totals and
    /// stat values for several labels.
    /// </summary>
    public void RefreshContents(Collection collection)
    {
        // The old collection is disposed before the field is replaced, because DisposeResources
        // unloads through m_currentCollection; doing it the other way round would unload through
        // the new collection instead of the old one.
        DisposeResources();
        m_currentCollection = collection;

        // Lock status
        Locked = m_currentCollection.ViewStatus < 0;

        // Used by the default label case. It stays empty unless the driver branch sets it, or a
        // team collection with no steering texture does.
        string nameID = string.Empty;

        // Check the kind of collection
        if(collection.LicensedTeam != null) // Team
        {   
            // If driver collection
            if(collection.DriverID > 0) 
            {
                // DriverID counts from 1, and 0 means a team collection, so DriverID 2 selects
                // Drivers[1].
                nameID = collection.LicensedTeam.Drivers[collection.DriverID - 1].TextID;

                // The HighResCarIndex is found once with a scene-wide search and kept for later
                // refreshes.
                if (m_hiresCarIndex == null)
                {
                    m_hiresCarIndex = FindObjectOfType(typeof(HighResCarIndex)) as HighResCarIndex;
                }

                // Update the helmet number.
                CarModel carModel = m_hiresCarIndex.Spawner.SpawnedCar.GetComponent<CarModel>();
                // The spawned car's View gets the same zero-based driver index; for example,
                // DriverID 1 gives View 0.
                if(carModel != null)
                {
                    carModel.View = m_currentCollection.DriverID - 1;
                }

                // A driver collection shows either a 3D model at the spawn point or, when it has
                // no model resource, the driver and flag sprites. The sprites are not touched when
                // a model is shown.
                if(!collection.ModelResource.IsEmpty)
                {
                    collection.ModelResource.Load();
                    // We try to spawn the helmet/model
                    GameObject spawnedModel = collection.ModelResource.Instantiate();
                    // Parented under the spawn point and zeroed locally so the model sits exactly
                    // on it; DisposeResources later destroys the spawn point's children.
                    spawnedModel.transform.parent = m_spawnPoint;
                    spawnedModel.transform.localPosition = Vector3.zero;
                    spawnedModel.transform.localRotation = Quaternion.Euler(270, 180, 0);
                }    
                else
                {
                    // Set driver sprites and flag
                    m_driverSprite.spriteName = collection.LicensedTeam.Drivers[collection.DriverID - 1].SpriteName;
                    m_driverLockedSprite.spriteName = collection.LicensedTeam.Drivers[collection.DriverID - 1].SpriteName;
                    // The flag sprite name is the driver's nationality sprite name followed by
                    // "Driver"; for example, "Foo" becomes "FooDriver".
                    m_flagSprite.spriteName = string.Format("{0}Driver", collection.LicensedTeam.Drivers[collection.DriverID - 1].NationalitySpriteName);
                }
            }
            else
            {
               // A team collection with a texture shows it on the steering widget and leaves
               // nameID empty. Only a team collection without a texture sets nameID to the team's
               // name ID.
               if(!collection.TextureToLoad.IsEmpty)
               {
                   collection.TextureToLoad.Load();
                    // We set steering texture
                    m_steeringTexture.mainTexture = collection.TextureToLoad.Asset;
               }
               else
               {
                     nameID = collection.LicensedTeam.NameID;
               }
               
            }
            
        }
        
        // A label with a non-empty TextID and no formatting keeps its authored text; every other
        // label is filled according to its GameObject name.
        foreach (UILabelLocalised label in m_labels)
        {
            if(!label.UseFormat && !string.IsNullOrEmpty(label.TextID)) // It is not formated
                continue;

            // Scratch values for the cases that show an ordinal plus a count.
            int lastPos = 0;
            int lastCount = 0;

            // Cases match the exact GameObject name; any label that matches no case gets nameID as
            // its text parameter.
            switch (label.name)
            {
                case "Stat_Constructors_Championships":
                    label.Text = m_currentCollection.LicensedTeam.ConstructorsChampionshipsCareer.ToString();
                    break;
                case "Stat_Drivers_Championships":
                    label.Text = m_currentCollection.LicensedTeam.DriversChampionshipsCareer.ToString();
                    break;
                case "Stat_Championship_Career":
                    label.Text = m_currentCollection.Driver.ChampionshipQuantityCareer.ToString();
                    break;
                case "Stat_Championship_Position":
                    // DriverID above zero selects the driver's figures; otherwise the team's
                    // figures are used.
                    if(m_currentCollection.DriverID > 0) // Driver
                    {
                        lastPos = m_currentCollection.Driver.ChampionshipPositionStat;
                        lastCount = m_currentCollection.Driver.ChampionshipPointsStat;
                    }
                    else // Team
                    {
                        lastPos = m_currentCollection.LicensedTeam.ChampionshipPositionStat;
                        lastCount = m_currentCollection.LicensedTeam.ChampionshipPointsStat;
                    }
                    // The ordinal text comes from a localisation key built from the position, so
                    // position 3 looks up "id_ord_3"; the count is passed as the second argument.
                    label.SetTextWithArgs(label.TextID, 
                                          Localiser.Instance.GetString(string.Format("id_ord_{0}",lastPos)),
                                          lastCount);
                    break;
                case "Stat_Highest_Race_Finish":
                    if(m_currentCollection.DriverID > 0) // Driver
                    {
                        lastPos = m_currentCollection.Driver.HighestRaceFinishCareer;
                        lastCount = m_currentCollection.Driver.HighestRaceRepeatedCareer;
                    }
                    else // Team
                    {
                        // CareerInfo true chooses the career totals over the stat values, as it
                        // does in the other conditional cases.
                        lastPos = (m_currentCollection.CareerInfo ? m_currentCollection.LicensedTeam.WinsHighestCareer : m_currentCollection.LicensedTeam.WinsHighestStat);
                        lastCount = (m_currentCollection.CareerInfo ? m_currentCollection.LicensedTeam.WinsQuantityCareer: m_currentCollection.LicensedTeam.WinsQuantityStat);
                    }
                    label.SetTextWithArgs(label.TextID, 
                                          Localiser.Instance.GetString(string.Format("id_ord_{0}",lastPos)),
                                          lastCount);
                    break;
                case "Stat_Wins":
                    label.Text = m_currentCollection.Driver.WinsQuantityStat.ToString();
                    break;
                case "Stat_Podiums":
                    label.Text = m_currentCollection.CareerInfo ? m_currentCollection.Driver.PodiumsCareer.ToString() : m_currentCollection.Driver.PodiumsStat.ToString();
                    break;
                case "Stat_Career_Points":
                    // The "0.#" format shows at most one decimal place, so 12.0 prints "12" and
                    // 7.5 prints "7.5".
                    label.Text = m_currentCollection.Driver.PointsCareer.ToString("0.#");
                    break;
                case "Stat_Highest_Grid":
                    lastPos = m_currentCollection.Driver.HighestGridPositionCareer;
                    lastCount = m_currentCollection.Driver.HighestGridQuantityCareer;
                    label.SetTextWithArgs(label.TextID, 
                                          Localiser.Instance.GetString(string.Format("id_ord_{0}",lastPos)),
                                          lastCount);
                    break;
                case "Stat_Pole_Positions":
                    if(m_currentCollection.DriverID > 0) // Driver
                    {
                        label.Text = m_currentCollection.Driver.PolePositionStat.ToString();
                    }
                    else // Team
                    {
                        label.Text = m_currentCollection.CareerInfo ? m_currentCollection.LicensedTeam.PolePositionsCareer.ToString() : m_currentCollection.LicensedTeam.PolePositionsStat.ToString();
                    }  
                    break;
                case "Stat_Fastest_Laps":
                    if(m_currentCollection.DriverID > 0) // Driver
                    {
                        label.Text = m_currentCollection.CareerInfo ? m_currentCollection.Driver.FastestLapsCareer.ToString() : m_currentCollection.Driver.FastestLapsStat.ToString();
                    }
                    else // Team
                    {
                        label.Text = m_currentCollection.CareerInfo ? m_currentCollection.LicensedTeam.FastestLapsCareer.ToString() : m_currentCollection.LicensedTeam.FastestLapsStat.ToString();
                    }
                    break;
                case "Stat_Laps_Completed":
                    label.Text = m_currentCollection.Driver.LapsCompletedStat.ToString();
                    break;
                case "Stat_Races_Completed":
                    label.Text = m_currentCollection.LicensedTeam.RacesCompletedCareer.ToString();
                    break;                
                case "NationalityLbl":
                    // Nationality comes from the driver at DriverID - 1, so this case relies on
                    // the collection being a driver collection.
                    label.SetTextIDParametes( m_currentCollection.LicensedTeam.Drivers[m_currentCollection.DriverID - 1].Nationality );
                    break;
                default:
                    label.SetTextIDParametes(nameID); 
                    break;
            }
        }
    }

    /// <summary>
    /// Can be called repeatedly: the first call sets m_currentCollection to null, so later calls
    /// return straight away.
    /// </summary>
    public void DisposeResources()
    {
        // Don't try to dispose only-scene resources.
        if(m_currentCollection == null)
            return;

        
        // The widget's texture reference is cleared before the asset is unloaded. The unload runs
        // whenever the widget exists, whether or not this collection had a texture.
        if(m_steeringTexture != null)
        {
            m_steeringTexture.mainTexture = null;
            m_currentCollection.TextureToLoad.Unload();
        }
        if(m_spawnPoint != null)
        {
            // Destroys every child of the spawn point, which is where RefreshContents puts the
            // spawned model, then unloads the model resource with false passed to Unload.
            for(int i=0; i < m_spawnPoint.GetChildCount(); ++i)
            {
                GameObject.Destroy(m_spawnPoint.GetChild(i).gameObject);
            }
            m_currentCollection.ModelResource.Unload(false);
        }
        m_currentCollection = null;
    }
}
