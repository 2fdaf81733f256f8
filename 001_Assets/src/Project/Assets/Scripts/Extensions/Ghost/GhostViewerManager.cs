using System;
using System.Collections.Generic;

using Master.Operations;

using MF1ServerOperations;

/// <summary>
/// This class is basically only just here because the GameSession class is abstract - if we find a way to remove this
/// dependancy it should be removed.
/// </summary>
public class GhostViewerManager : GameSession
{
    private static GhostViewerManager s_instance;
    
    /// <summary>
    /// Looked up in the scene on first access and cached. It asserts when the scene has no
    /// GhostViewerManager.
    /// </summary>
    public static GhostViewerManager Instance 
    {
        get 
        {
            if (s_instance == null)
            {
                s_instance = FindObjectOfType(typeof(GhostViewerManager)) as GhostViewerManager;
                DebugUtils.Assert(s_instance != null, "No GhostViewerManager in the scene.");
            }
            return s_instance;
        }
    }

    /// <summary>
    /// Replaces the session implementation with one holding a single GhostViewerRaceState and the
    /// GhostViewer network handler type.
    /// </summary>
    public void SetupSession()
    {
        List<IRaceState> s = new List<IRaceState>();

        IRaceState tt = new GhostViewerRaceState();

        DebugUtils.Assert(tt != null, "Type passed is not a RaceState!", true);

        if (tt != null)
        {
            s.Add(tt);

            // Make sure we have released the previous session
            if (m_ActualImplementation != null)
            {
                // A previous session's network handler must already be released before a new
                // session is set up.
                DebugUtils.Assert(m_ActualImplementation.NetworkHandler == null, "We are setting up a new session, even though the previous NetWork handler has not been released!", true);
            }

            m_ActualImplementation = new GameSessionImpl(s, GameSessionImpl.NetworkHandlerType.GhostViewer);
        }
    }

}
