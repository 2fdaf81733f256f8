/*
 * Holds inspector-set button objects, a sprite and two Y positions; Start is empty.
 */
using UnityEngine;

public class MenuReposition : MonoBehaviour {

	[SerializeField]private GameObject[] buttonObj;
	[SerializeField]private GameObject Sprite;
	public float m_musicPosY = 0f;
	public float m_SettingPosY = 0f;
	// Use this for initialization
	void Start () 
	{
	
	}

}
