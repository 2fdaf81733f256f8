using UnityEngine;


public class MusicAndCameraButtons : MonoBehaviour {

  [SerializeField
    ] private UIButtonPlayAnimation m_musicBtn;

  /// <summary>
  /// Starts true, so if music is off, Update toggles the button on the first frame.
  /// </summary>
  private bool m_musicButtonOn = true;

  void Update()
  {
    if( m_musicButtonOn != UserProfile.IsMusicOn )
    {
      // Trick to toggle the button, we force it to play the animation and set the label.
      m_musicBtn.GetComponent<UIButtonMessage>().enabled = false;
      m_musicBtn.SendMessage("OnClick" );
      m_musicBtn.GetComponent<UIButtonMessage>().enabled = true;

      m_musicButtonOn = UserProfile.IsMusicOn;
    }
  }

  void OnMusicButtonPressed()
  {
    UserProfile.IsMusicOn = !UserProfile.IsMusicOn;
    AudioManager.MuteMusic(UserProfile.IsMusicOn == false || UserProfile.MuteMusicOverride);
    m_musicButtonOn = UserProfile.IsMusicOn;
  }

  void OnCameraButtonPressed()
  {
  }
}
