/*
 * Keeps a single active AudioListener. On Awake, this object's listener disables every other one
 * in the scene, and on destroy it re-enables just one other listener so the scene keeps one.
 */
using UnityEngine;

// Ensures that only one audio listener is ever present in the scene
[RequireComponent(typeof(AudioListener))]
public class AudioListenerController : MonoBehaviour {
	
	void Awake() {
		AudioListener[] allAudioListeners = GameObject.FindObjectsOfType(typeof(AudioListener)) as AudioListener[];
		AudioListener thisAudioListener = gameObject.GetComponent<AudioListener>();
		
		foreach(AudioListener audioListener in allAudioListeners) {
			if(audioListener != thisAudioListener) {
				audioListener.enabled = false;
			}
		}
	}
	
	void OnDestroy() {
		AudioListener[] allAudioListeners = GameObject.FindObjectsOfType(typeof(AudioListener)) as AudioListener[];
		AudioListener thisAudioListener = gameObject.GetComponent<AudioListener>();
		
		foreach(AudioListener audioListener in allAudioListeners) {
			if(audioListener != thisAudioListener) {
				audioListener.enabled = true;
				// Stop after the first match so that only a single listener becomes active again.
				break;
			}
		}
	}
}
