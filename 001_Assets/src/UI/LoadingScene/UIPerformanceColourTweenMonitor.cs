using UnityEngine;

public class UIPerformanceColourTweenMonitor : MonoBehaviour 
{
	/// <summary>
	/// One-shot check. It runs in Start and then removes only this component.
	/// </summary>
	private void Start()
	{
		// if we can't base colour tweens, lets disable them
		if ( !ScaledPerformanceManager.CurrentSettings.EnableUIColourTweens )
		{
			// Passing true includes tweens on inactive children.
			TweenColor[] tweens = GetComponentsInChildren<TweenColor>(true);
			for ( int i = 0; i < (int)tweens.Length; ++i )
			{
				tweens[i].enabled = false;
			}
		}

		// we don't need to monitor anymore
		Destroy( this );
	}
}
