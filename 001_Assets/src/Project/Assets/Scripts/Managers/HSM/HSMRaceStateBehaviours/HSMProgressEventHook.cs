/*
 * Passes a Progress call on to OnProgress as this hook's object, the source and user data; with no
 * subscriber it does nothing.
 */
using System;
using UnityEngine;


public class HSMProgressEventHook : MonoBehaviour
{
    public System.Action<GameObject, GameObject, object> OnProgress { get; set; }

    public void Progress(GameObject progressSource, object userdata = null)
    {
        if (OnProgress != null)
        {
            OnProgress(this.gameObject, progressSource,userdata);
        }
    }
}
