using UnityEngine;

/// <summary>
/// OBSOLETE!
/// This file is here for legacy menu systems. FakeHomeScreen uses the ChallengeScrollList. FakeVictoryWindow populates
/// its buttons via a weird and awful combination of manually broadcasting OnClick messages 
/// </summary>
public class ChallengeSelectButton : MonoBehaviour
{
	/// <summary>
	/// A reference to the challenge this button will be triggering. We'll need this value populated in the editor,
	/// and a factory function will need to find all ChallengeButton objects in the scene to bind challenges.
	/// </summary>
	[SerializeField]
	private Challenge m_challenge;
	public Challenge Challenge { 
		get{ return m_challenge; }
		set { m_challenge = value; }
	}

	/// <summary>
	/// A callback from the button press event
	/// </summary>
	private void OnClick()
	{
		DebugUtils.Assert(m_challenge != null, "Challenge Button MUST have a bound challenge!");
		// now, toggle this button on (to reflect the new active challenge)
		ChallengeContext.CurrentChallenge = m_challenge;
	}
}
