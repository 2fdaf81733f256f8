using UnityEngine;

/// <summary>
/// Base for components under a SplineKeyframe that are collected as its payloads.
/// </summary>
public abstract class KeyframePayloadBase : MonoBehaviour 
{
    // Doesn't need to implement anything yet :P
}
