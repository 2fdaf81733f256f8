/*
 * Picks a uniformly random view of a requested type from an inspector-set array, or returns null
 * when none match.
 */
using UnityEngine;
using System;

public class TrackCameraViewRandomList : MonoBehaviour
{
    [SerializeField]
    private TrackCameraView[]   m_randomViews;

    public TrackCameraView GetRandomView( TrackCameraView.ViewType type )
    {
        // Array.FindAll throws when m_randomViews is null.
        TrackCameraView[] typedRandomViews = Array.FindAll( m_randomViews, ( TrackCameraView v ) => { return v.Type == type; } );
        if( typedRandomViews != null && typedRandomViews.Length > 0 )
        {
            // The int overload of Random.Range excludes its maximum, so any matching index can be
            // chosen.
            return typedRandomViews[ UnityEngine.Random.Range( 0, typedRandomViews.Length ) ];
        }
        else
        {
            return null;
        }
    }


}
