/*
 * Readies the high-res frontend car for a track cinematic. It turns off pinch zoom and touch
 * rotate under the car index, then builds or reuses a TempCameraContainer child of the car camera.
 * That child holds a disabled camera matching the car camera's aspect and field of view. The
 * camera clears only depth and draws at depth 2, after cameras of lower depth, culling everything
 * but the serialized layer mask and the RemoteCars layer. Last, the in-game car camera is switched
 * off and the state exits through exit 0.
 */
using UnityEngine;

public class PrepareFrontendCarForCinematic : HSMStateBehaviour
{
    [SerializeField]
    private LayerMask m_trackCinematicCameraLayerMask;

    public PrepareFrontendCarForCinematic()
    {
    }

    private void StateEnter()
    {
        HighResCarIndex index = FindObjectOfType(typeof(HighResCarIndex)) as HighResCarIndex;

        PinchZoom[] pinchRotateScripts = index.GetComponentsInChildren<PinchZoom>();
        TouchRotate[] touchRotateScript = index.GetComponentsInChildren<TouchRotate>();
        foreach (PinchZoom pinchZoom in pinchRotateScripts)
        {
            pinchZoom.enabled = false;
        }

        foreach (TouchRotate touchRotate in touchRotateScript)
        {
            touchRotate.enabled = false;
        }

        Transform tempCameraContainer = index.CarCamera.transform.Find("TempCameraContainer");
        GameObject cameraContainer = (tempCameraContainer == null) ? new GameObject("TempCameraContainer") : tempCameraContainer.gameObject;
        Camera fxCam = cameraContainer.GetComponent<Camera>();
        if (fxCam == null)
        {
            fxCam = cameraContainer.AddComponent<Camera>();
        }
        // Extra components are added only to a new container, so reusing one does not duplicate
        // ScreenFx or ChildCamera.
        if (tempCameraContainer == null)
        {
            cameraContainer.AddComponent<ScreenFx>();
            ChildCamera childer = cameraContainer.AddComponent<ChildCamera>();
            childer.m_parentCamera = index.CarCamera;
            // The child camera keeps its own enabled flag, so it stays off until a later state
            // enables it.
            childer.CopyEnabledState = false;


        }
        // A zero local position and rotation give it the same view as the car camera.
        cameraContainer.transform.parent = index.CarCamera.transform;
        cameraContainer.transform.localPosition = Vector3.zero;
        cameraContainer.transform.localRotation = Quaternion.identity;

        fxCam.enabled = false;
        fxCam.aspect = index.CarCamera.aspect;
        fxCam.clearFlags = CameraClearFlags.Depth;
        fxCam.cullingMask = (int)m_trackCinematicCameraLayerMask | (1 << LayerMask.NameToLayer("RemoteCars"));
        fxCam.fieldOfView = index.CarCamera.fieldOfView;
        fxCam.depth = 2.0f;

        CarCamera carcamera = FindObjectOfType(typeof(CarCamera)) as CarCamera;
        carcamera.camera.enabled = false;

        StateRequestExit(0);
    }
}
