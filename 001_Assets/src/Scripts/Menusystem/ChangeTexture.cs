/*
 * Sets the sibling UISprite's name from Play Games sign-in state each time the object is enabled;
 * later changes are not tracked.
 */
using UnityEngine;

public class ChangeTexture : MonoBehaviour {

	UISprite m_sprite; //Sprite to change

	public string m_GooglePlay = string.Empty;
	public string m_Amazon = string.Empty;
	public string m_Ios = string.Empty;
	public string m_GooglePlaySingIcon = "NONE";

	void Start () 
	{

	}

	void OnEnable()
	{
		m_sprite = this.gameObject.GetComponent<UISprite>();
		if(m_sprite != null)
		{
			if(PlayGameServices.isSignedIn())
			{
				m_sprite.spriteName = m_GooglePlay;
			}
			else 
			{
				// The default "NONE" means no sign-in icon was set, so the signed-in sprite is
				// shown in either state.
				if (m_GooglePlaySingIcon.Equals("NONE"))
					m_sprite.spriteName = m_GooglePlay;
				else
					m_sprite.spriteName = m_GooglePlaySingIcon;
			}

		}
	}
}
