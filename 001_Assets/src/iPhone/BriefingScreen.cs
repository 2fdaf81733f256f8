/*
 * Shows the tutorial root when the current challenge is a tutorial and the challenge root
 * otherwise, so exactly one is active.
 */
using UnityEngine;

public class BriefingScreen : MonoBehaviour
{
    [SerializeField]
	GameObject ChallengeRoot;
	
	[SerializeField]
	GameObject TutorialRoot;
	
	// Use this for initialization
	void Start ()
    {
		ChallengeRoot.SetActive(ChallengeContext.CurrentChallenge.Mode != Challenge.ChallengeMode.Tutorial);
		TutorialRoot.SetActive(ChallengeContext.CurrentChallenge.Mode == Challenge.ChallengeMode.Tutorial);
	}
}
