/*
 * Inspector-set camera view: a chained next view with delay and transition, fade boundaries and
 * colours, a view type, and optional enter and exit sound names. PlayEnterSound and PlayExitSound
 * play the sounds through AudioManager, skipping any null or empty name.
 */
using UnityEngine;

public class TrackCameraView : MonoBehaviour
{
    public enum ViewType
    {
        /// <summary>
        /// TrackCameraViewRandomList filters views by this value.
        /// </summary>
        ChallengeIntro,
        ChallengeRaceStart,
        Normal
    }
    
    [SerializeField]
    public TrackCameraView  TransitionTo;
    [SerializeField]
    public float    Delay;
    [SerializeField]
    public CameraController.Transition  Transition;
    [SerializeField]
    public bool     RelativeToPlayerCar;
    [SerializeField]
    public float    FadeInBoundry;
    [SerializeField]
    public ViewType     Type = ViewType.Normal;
    [SerializeField]
    public Color        FadeInColor = Color.black;
    [SerializeField]
    public float    FadeOutBoundry = 1.0f;
    [SerializeField]
    public Color        FadeOutColor = Color.black;
    [SerializeField]
    public Color        ExitFadeColor = Color.black;
    [SerializeField]
    public float    ExitFadeOutTime = 1.0f;
    [SerializeField]
	public string EnterSoundName = string.Empty;
    [SerializeField]
	public string ExitSoundName = string.Empty;

	public void PlayEnterSound()
	{
		if(!string.IsNullOrEmpty(EnterSoundName))
		{
			AudioManager.PlaySound(EnterSoundName);
		}
	}
	
	public void PlayExitSound()
	{
		if(!string.IsNullOrEmpty(ExitSoundName))
		{
			AudioManager.PlaySound(ExitSoundName);
		}
	}
}
