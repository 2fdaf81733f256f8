/*
 * Builds and owns the high-res car rig: a rotate/zoom pivot that carries the car spawner, a
 * lighting rig, a podium camera, a car camera made from the same prefab, a camera stand and a
 * loading blackout panel, all parented under this object. Reset creates the missing pieces and
 * configures them, and Clear tears them down. Connect and Disconnect wire the rig into a scene's
 * HighResCarIndexConnector. TweenCarRotation and GiveBackCarControl pass control of the pivot's
 * rotation between a tween and touch input.
 */
using UnityEngine;

public class HighResCarIndex : MonoBehaviour
{
    [SerializeField] GameObject m_rotateZoomPivotPrefab;
    [SerializeField] GameObject m_lightingRigPrefab;
    [SerializeField] GameObject m_podiumCameraPrefab;
    [SerializeField] GameObject m_cameraStandPrefab;
    [SerializeField] GameObject m_loadingBlackoutPanelPrefab;

    GameObject m_rotateZoomPivot = null;
    GameObject m_lightingRig = null;
    GameObject m_podiumCamera = null;
    GameObject m_carCamera = null;
    GameObject m_cameraStand = null;
    GameObject m_loadingBlackoutPanel = null;

    public HighResCarSpawn Spawner { get; private set; }
    public Camera CarCamera { get; private set; }
    public Camera BGCamera { get; private set; }
    public GameObject PodiumCamera { get { return m_podiumCamera; } }
    public GameObject BlackoutPanel { get { return m_loadingBlackoutPanel; } }
    public CameraFrameProvider LoadingFrameProvider { get; private set; }
    
    /// <summary>
    /// Static reference to the car camera, set by Reset and readable without a HighResCarIndex
    /// instance.
    /// </summary>
    public static Camera m_mainCamere = null;

    public void Reset()
    {
        // The podium camera is checked on its own because Disconnect destroys only it; the rest of
        // the rig is recreated together whenever the stand is missing.
        if (m_podiumCamera == null)
        {
            m_podiumCamera = Instantiate(m_podiumCameraPrefab) as GameObject;
            m_podiumCamera.name = "Podium Camera";
            m_podiumCamera.camera.enabled = false;
        }

        if (m_cameraStand == null)
        {            
            m_cameraStand = Instantiate(m_cameraStandPrefab) as GameObject;

            // Built from the podium camera prefab, then given an AudioListener and reconfigured
            // below to act as the car camera.
            m_carCamera = Instantiate(m_podiumCameraPrefab) as GameObject;
            m_carCamera.name = "Car Camera";
            m_carCamera.AddComponent<AudioListener>();

            m_loadingBlackoutPanel = Instantiate(m_loadingBlackoutPanelPrefab) as GameObject;

            m_rotateZoomPivot = Instantiate(m_rotateZoomPivotPrefab) as GameObject;            
            m_lightingRig = Instantiate(m_lightingRigPrefab) as GameObject;
        }

        BGCamera = m_loadingBlackoutPanel.GetComponentInChildren<Camera>();

        CarCamera = m_carCamera.GetComponent<Camera>();
        // Shift binds tighter than |, so the mask holds the bits of both layers; e.g. layers 8 and
        // 9 would give 768.
        CarCamera.cullingMask = 1 << LayerMask.NameToLayer("HighresCar") | 1 << LayerMask.NameToLayer("CameraFadeHighRes");
        CarCamera.depth = 98;
        CarCamera.tag = "Untagged";
        // The Reflection component from the prefab is removed from this copy only; the podium
        // camera keeps its own, which Connect binds to the scene's plane.
        Destroy(CarCamera.GetComponent<Reflection>());
        CarCamera.enabled = true;

        m_mainCamere = CarCamera;

        // Parenting makes the rig move with this object and lets Hide find the cameras among its
        // children.
        m_rotateZoomPivot.transform.parent = transform;

        m_rotateZoomPivot.GetComponent<PinchZoom>().enabled = true;
        m_rotateZoomPivot.GetComponent<TouchRotate>().enabled = true;
        m_rotateZoomPivot.GetComponent<TweenRotation>().enabled = false;

        foreach (var r in m_cameraStand.GetComponentsInChildren<TouchRotate>())
        {
            r.enabled = true;
        }

        foreach (var r in m_cameraStand.GetComponentsInChildren<PinchZoom>())
        {
            r.enabled = true;
        }

        m_lightingRig.transform.parent = transform;
        m_podiumCamera.transform.parent = transform;
        m_cameraStand.transform.parent = transform;
        m_carCamera.transform.parent = transform;
        m_loadingBlackoutPanel.transform.parent = transform;

        Spawner = m_rotateZoomPivot.GetComponent<HighResCarSpawn>();
        
        transform.position = Vector3.zero;
        transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// The fields still point at the destroyed objects. Unity's null comparison treats them as null
    /// once destruction takes effect at the end of the frame, and that is what lets a later Reset
    /// rebuild them.
    /// </summary>
    public void Clear(bool unloadCar)
    {
        if (Spawner != null)
        {
            Spawner.DestroyCar(unloadCar);
        }

        transform.position = Vector3.zero;
        transform.rotation = Quaternion.identity;

        Destroy(m_rotateZoomPivot);
        Destroy(m_lightingRig);
        Destroy(m_podiumCamera);
        Destroy(m_cameraStand);
        Destroy(m_carCamera);
        Destroy(m_loadingBlackoutPanel);
    }

    public void Hide()
    {
        // Finds only cameras on active objects under this transform; nothing here enables them
        // again, and Reset re-enables only the car camera.
        Camera[] cameras = transform.GetComponentsInChildren<Camera>();

        foreach (Camera c in cameras)
        {
            c.enabled = false;
        }
    }

    public void TweenCarRotation(Vector3 toEuler, UITweener.OnFinished onFinished)
    {
        // Touch rotation is switched off so user input does not fight the tween;
        // GiveBackCarControl turns it back on.
        m_rotateZoomPivot.GetComponent<TouchRotate>().enabled = false;
        TweenRotation rtweener = m_rotateZoomPivot.GetComponent<TweenRotation>();

        rtweener.from = m_rotateZoomPivot.transform.localRotation.eulerAngles;
        rtweener.to = toEuler;
        // The handler is added to the tweener's existing list rather than replacing it.
        rtweener.onFinished += onFinished;
        // Resetting before Play(true) runs the tween forward from the start angle just set.
        rtweener.Reset();
        rtweener.Play(true);
    }

    public void GiveBackCarControl()
    {
        m_rotateZoomPivot.GetComponent<TouchRotate>().enabled = true;
        m_rotateZoomPivot.GetComponent<TweenRotation>().enabled = false;
    }


    public void Start()
    {
        Reset();

        // fade values are borthed from the carClearSceneCarChalngeSkin etc to make sure we dont flash/pop
        if (m_podiumCamera != null)
        {
            CameraFade cameraFade = m_podiumCamera.GetComponent<CameraFade>();
            cameraFade.FadeInBoundry = 1.0f;
            cameraFade.InterpValue = 0.0f;
        }

        if (m_carCamera != null)
        {
            CameraFade cameraFade = m_carCamera.GetComponent<CameraFade>();
            cameraFade.FadeInBoundry = 1.0f;
            cameraFade.InterpValue = 0.0f;
        }
    }

    public void Connect(HighResCarIndexConnector connector)
    {
        // Wiring is skipped unless all four pieces exist, e.g. after Disconnect has destroyed the
        // podium camera.
        if (m_podiumCamera && m_carCamera && m_cameraStand && m_rotateZoomPivot)
        {
            CameraController podiumController = m_podiumCamera.GetComponent<CameraController>();
            CameraController carController = m_carCamera.GetComponent<CameraController>();
            // The stand's transform provider becomes the selector's default view and the pivot's
            // provider its loading view.
            CameraFrameProvider defaultViewProvider = m_cameraStand.GetComponentInChildren<TransformFrameProvider>();
            Reflection podiumReflection = m_podiumCamera.GetComponentInChildren<Reflection>();
            
            LoadingFrameProvider = m_rotateZoomPivot.GetComponentInChildren<CameraFrameProvider>();

            podiumReflection.BindPlane(connector.ReflectionObject);
            connector.ViewSelector.SetDefaultProvider(defaultViewProvider);
            connector.ViewSelector.SetLoadingProvider(LoadingFrameProvider);
            connector.ViewSelector.Controllers.Add(podiumController);
            connector.ViewSelector.Controllers.Add(carController);
        }
    }


    public void Disconnect(HighResCarIndexConnector connector)
    {
        if (m_podiumCamera)
        {
            Reflection podiumReflection = m_podiumCamera.GetComponentInChildren<Reflection>();

            if (podiumReflection != null)
            {
                podiumReflection.UnbindPlane();
            }

            // Only the podium camera is destroyed; Reset recreates it through its own null check.
            Destroy(m_podiumCamera);
        }
    }
}
