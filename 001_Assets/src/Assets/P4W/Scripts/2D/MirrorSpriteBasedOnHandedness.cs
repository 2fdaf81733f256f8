/*
 * Flips the sprite horizontally once at Start for left-handed users by negating its local X scale.
 */
using UnityEngine;

[RequireComponent( typeof(UISprite) ) ]
public class MirrorSpriteBasedOnHandedness : MonoBehaviour {

	// Use this for initialization
	void Start () 
  {
    if( UserProfile.IsLeftHanded )
    {
      Vector3 scale = transform.localScale;
      scale.x = -scale.x;
      transform.localScale = scale; 
    }
	}
}
