/*
 * Gives the rest of the game one static access point to a single IGameSession instance held in a
 * static field. SetupSession creates that instance. The Unity Update, FixedUpdate and LateUpdate
 * callbacks of a GameSession component in the scene pass each frame on to it. Most accessors go
 * through ActualImplementation, which asserts when no instance exists, and then either return null
 * or call straight into it. SetupSession must run before ConnectToGame, LapData and
 * InitialNumberOfPlayers are used.
 */
using UnityEngine;
using System.Collections.Generic;


// Holds all the data about the game and players
public class GameSession : MonoBehaviour
{
	protected static IGameSession m_ActualImplementation = null;
	
	/// <summary>
	/// Every access asserts when SetupSession has not yet created an instance, but it still returns
	/// the null field.
	/// </summary>
	private static IGameSession ActualImplementation
	{
		get
		{
			if( m_ActualImplementation == null )
			{
				DebugUtils.Assert( "No Game Session has been implemented. Have you asked for one to be created?", true );
			}
			return m_ActualImplementation;
		}
	}

	public static bool IsValid
	{
		get
		{
			// Both the instance and its network handler must exist, so a session whose handler is
			// null counts as invalid.
			return ( m_ActualImplementation != null && m_ActualImplementation.NetworkHandler != null );
		}
	}

	public static INetworkHandler NetworkHandler
	{
		// Reads the field directly, with no assertion and no null check.
		get{ return m_ActualImplementation.NetworkHandler; }
	}

	public static IRaceState RaceState
	{
		get{ return ActualImplementation != null ? ActualImplementation.RaceState : null; }
		set { if( ActualImplementation != null ) ActualImplementation.RaceState = value; }
	}

	public static List< IRaceState > AvailableRaceState
	{
		get{ return ActualImplementation != null ? ActualImplementation.AvailableRaceStates : null; }
	}

	public static UserStateCollection Users
	{
		get{ return ActualImplementation != null ? ActualImplementation.Users : null; }
	}

	public static LapData LapData
	{
		get{ return ActualImplementation.LapData; }
	}

	public static int InitialNumberOfPlayers
	{
		set{ ActualImplementation.InitialNumberOfUsers = value; }
		get{ return ActualImplementation.InitialNumberOfUsers; }
	}

	public static void ConnectToGame( string GameID, string ServerAddress )
	{
		ActualImplementation.ConnectToGame( GameID, ServerAddress );
	}

	public static void Disconnect()
	{
		if( m_ActualImplementation != null )
		{
			ActualImplementation.Disconnect();
		}
	}

	public static void EndSession()
	{
		if( m_ActualImplementation != null )
		{
			ActualImplementation.EndSession();
		}
	}

	public static void SetupSession( System.Type raceStateType )
	{
		List< IRaceState > stateList = new List< IRaceState >();
		// The type needs a public parameterless constructor, or CreateInstance throws. A type that
		// does not implement IRaceState yields null, and the current instance is then left
		// unchanged.
		IRaceState currentState = System.Activator.CreateInstance( raceStateType ) as IRaceState;
		DebugUtils.Assert( currentState != null, "Type passed is not a RaceState!", true );
		if( currentState != null )
		{
			stateList.Add( currentState );
			if( m_ActualImplementation != null )
			{
				DebugUtils.Assert( m_ActualImplementation.NetworkHandler == null, "We are setting up a new session, even though the previous NetWork handler has not been released!", true );
			}

			// Only the exact GhostRaceState type gets the ghost-race network handler. Every other
			// type, subclasses included, gets the single-player handler.
			if( raceStateType == typeof(GhostRaceState) )
			{
				m_ActualImplementation = new GameSessionImpl( stateList, GameSessionImpl.NetworkHandlerType.GhostRace );
			}
			else
			{
				m_ActualImplementation = new GameSessionImpl( stateList, GameSessionImpl.NetworkHandlerType.Singleplayer );
			}
		}
	}

	public virtual void Update()
	{
		// Skipped until a session exists, so the component can sit in a scene before SetupSession
		// runs.
		if (m_ActualImplementation != null)
		{
			m_ActualImplementation.Update();
		}
	}

	public virtual void FixedUpdate()
	{
		if (m_ActualImplementation != null)
		{
			m_ActualImplementation.FixedUpdate();
		}
	}

	public virtual void LateUpdate()
	{
		if (m_ActualImplementation != null)
		{
			m_ActualImplementation.LateUpdate();
		}		
	}
}
