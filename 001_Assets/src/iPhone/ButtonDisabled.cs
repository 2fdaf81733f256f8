/*
 * At start, an active object turns off its box collider and then deactivates itself.
 */
using UnityEngine;

public class ButtonDisabled : MonoBehaviour
{
	void Start()
	{
		if(gameObject.activeSelf) {
			BoxCollider spinCheck = gameObject.GetComponent<BoxCollider>();
			spinCheck.enabled = false;
			this.gameObject.SetActive(false);
		}
	}
}
