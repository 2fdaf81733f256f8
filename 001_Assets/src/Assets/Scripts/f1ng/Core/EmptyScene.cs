using UnityEngine;

/// <summary>
/// Used by App-scope initializer to load the entire game assets.
/// </summary>
public class EmptyScene : MonoBehaviour
{
    /// <summary>
    /// Load the asbolute first scene such that it may initialize global systems.
    /// </summary>
    private void Start()
    {
        // The scene must be listed in the build settings to be loaded by name.
        Application.LoadLevel("01-CoreObjects");
    }
}
