/*
 * Sets the global shader maximum LOD to 900, then destroys its own game object.
 */
using UnityEngine;

public class ApplicationStartupLogic : MonoBehaviour 
{
	void Start ()
    {
        Shader.globalMaximumLOD = 900;
        Destroy( this.gameObject );
	}
}
