/*
 * Swaps the UISprite on this GameObject between the signed-in sprite name and the sign-in icon
 * name to match Play Games sign-in state. It is set in Start and rechecked each frame.
 */
using UnityEngine;

public class ChangeGPGSIcons : MonoBehaviour {
	
	UISprite m_sprite; //Sprite to change

	private bool isGPlusSignedIn;

	public string m_GooglePlay = string.Empty;
	public string m_Amazon = string.Empty;
	public string m_Ios = string.Empty;
	public string m_GooglePlaySignIcon = "NONE";

	void Start () {


		Debug.Log ("ChangeGPGSIcons enable");
		m_sprite = this.gameObject.GetComponent<UISprite>();
		if(m_sprite != null)
		{
			if(PlayGameServices.isSignedIn())
			{
				m_sprite.spriteName = m_GooglePlay;
			}
			else
			{
				m_sprite.spriteName = m_GooglePlaySignIcon;
			}

		}

	}

	// Update is called once per frame
	void Update () {

		if(m_sprite != null)
		{
			// Each branch assigns only when the shown name differs, so a sprite that already
			// matches the state is left alone.
			if(PlayGameServices.isSignedIn() && m_sprite.spriteName != m_GooglePlay )
			{
				m_sprite.spriteName = m_GooglePlay;
			}
			if(! PlayGameServices.isSignedIn() && m_sprite.spriteName != m_GooglePlaySignIcon )
			{
				m_sprite.spriteName = m_GooglePlaySignIcon;
			}
		}
	}
}
