/*
 * Owns the sorted list of spline keyframes for an overlay and the camera spline they sit on. When
 * the required OverlayController reports its overlay loaded, the first PolyLine in the scene is
 * rebuilt from waypoint progress data. Each child SplineKeyframe is then given this manager,
 * refreshes its payloads against that spline and joins the list, which is sorted by distance.
 * Unloading empties the list, and keyframes unregister themselves through RemoveKeyframe when
 * destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections.ObjectModel;

[RequireComponent (typeof (OverlayController))]
public class SplineKeyframesManager : MonoBehaviour
{
    //<<<<<<<<<<<<<<<<<<<<<<<<<<^^^^^^^^^^^^^^^PUBLIC^^^^^^^^^^^^^^^^^^^^^^^^^^^^^>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>
    public const string c_keyframesRootName = "Keyframes Root";
    //<<<<<<<<<<<<<<<<<<<<<<<<<<^^^^^^^^^^^^^^^PUBLIC^^^^^^^^^^^^^^^^^^^^^^^^^^^^^>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>

    private GameObject m_keyframesRoot;

    private List<SplineKeyframe> m_keyframes = new List<SplineKeyframe>();
    public ReadOnlyCollection<SplineKeyframe> Keyframes
    {
        // Each access wraps the live list, so callers see later changes but cannot modify it.
        get { return m_keyframes.AsReadOnly(); }
    }

    private PolyLine m_cameraSpline;
    public PolyLine CameraSpline
    {
        get { return m_cameraSpline; }
        set { m_cameraSpline = value; }
    }

    //The parent for all the spline keyframes
    public GameObject KeyframesRoot
    {
        get
        {
            // Found or created on first access.
            if ( m_keyframesRoot == null )
            {
                m_keyframesRoot = CreateOrGetKeyframesRoot();
            }
            return m_keyframesRoot;
        }
    }

    // Because this is attached to the overlay root object, it is
    // enabled even when the track is not loaded, and so we need
    // to track when the track is loaded.
    public bool TrackIsLoaded { get; set; }

    public bool UseCameraPayloadsInTransitions { get; set; }

    void Start()
    {
        OverlayController overlayController = GetComponent<OverlayController>();
        overlayController.OverlayLoaded += OnOverlayLoaded;
        overlayController.OverlayUnloaded += OnOverlayUnloaded;
        // Covers an overlay that was already loaded before this component started, which the event
        // alone would miss.
        if (overlayController.IsLoaded)
        {
            OnOverlayLoaded();
        }
    }

    void OnDestroy()
    {
        OverlayController overlayController = GetComponent<OverlayController>();
        overlayController.OverlayLoaded -= OnOverlayLoaded;
        overlayController.OverlayUnloaded -= OnOverlayUnloaded;
    }

    public void OnOverlayLoaded()
    {
        m_cameraSpline = FindObjectOfType(typeof(PolyLine)) as PolyLine;

        WaypointController waypointController = FindObjectOfType(typeof(WaypointController)) as WaypointController;
            
        if (waypointController != null)
        {
            // Without a WaypointController, the spline found in the scene keeps its existing
            // points.
            m_cameraSpline.Clear();

            foreach( TrackProgressData.Point vector in waypointController.ProgressData.m_line )
            {
				PolyLine.LinePoint lp = new PolyLine.LinePoint();
				lp.m_position = vector.m_position;
				lp.m_distance = vector.m_distance;
				m_cameraSpline.Add(lp);
            }

            m_cameraSpline.Length = waypointController.ProgressData.m_totalDistance;
        }
        
        // The spline must be in place before RefreshPayloads, because camera payloads read their
        // base heading and height from it.
        m_keyframes.Clear();
        SplineKeyframe[] kf = gameObject.GetComponentsInChildren<SplineKeyframe>();
        foreach(SplineKeyframe skf in kf)
        {
            skf.Manager = this;
            skf.RefreshPayloads();
            m_keyframes.Add(skf);
        }
        ResortKeyFrames();
        
        TrackIsLoaded = true;
    }

    public void OnOverlayUnloaded()
    {
        m_keyframes.Clear();
        TrackIsLoaded = false;
    }

    public void AddKeyFrame(SplineKeyframe keyframe)
    {
        // Adding re-sorts the list but does not refresh the keyframe's payloads.
        m_keyframes.Add(keyframe);
        keyframe.Manager = this;
        ResortKeyFrames();
    }

    // Called by SplineKeyframe (Do not call yourself)
    public void RemoveKeyframe(SplineKeyframe keyframe)
    {
        // If this object is in the destroyed state, this is the final removal call
        if ( keyframe.gameObject != null )
        {
            DebugUtils.Assert(keyframe.Manager == this, "You cannot delete a keyframe that you do not own.");
            keyframe.Manager = null;
        }
        m_keyframes.Remove(keyframe);
    }

    public void RemoveKeyFrameAtIndex(int index)
    {
        // For a live keyframe, DestroyImmediate triggers its OnDestroy, which calls RemoveKeyframe
        // and shrinks the list; otherwise the keyframe is removed directly. An index outside the
        // list throws.
        if (m_keyframes[index].gameObject != null)
        {
            DestroyImmediate(m_keyframes[index].gameObject);
        }
        else
        {
            m_keyframes[index].Manager = null;
            RemoveKeyframe(m_keyframes[index]);
        }
    }

    public void ResortKeyFrames()
    {
        // Sorts ascending by Distance. List.Sort is not stable, so keyframes at equal distance may
        // swap places.
        m_keyframes.Sort(SplineKeyframe.CompareByDistance);
    }

    /// <summary>
    /// Helper function to get or create a keyframes root gameobject.
    /// </summary>
    /// <returns>The transform root gameobject.</returns>
    private GameObject CreateOrGetKeyframesRoot()
    {
        // FindChild checks direct children by name only. A new root is placed at this object's
        // position and parented to it.
        Transform result = transform.FindChild(c_keyframesRootName);
        GameObject gameObjResult = (result == null) ? null : result.gameObject;

        if (gameObjResult == null)
        {
            gameObjResult = new GameObject();
            gameObjResult.name = c_keyframesRootName;
            gameObjResult.transform.position = gameObject.transform.position;
            gameObjResult.transform.parent = gameObject.transform;
        }
        return gameObjResult;
    }
}
