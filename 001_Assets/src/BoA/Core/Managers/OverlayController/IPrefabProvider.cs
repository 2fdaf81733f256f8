using UnityEngine;

/// <summary>
/// Gives the overlay controllers the prefabs of a track's overlays.
/// </summary>
public interface IPrefabProvider
{
    bool GetPrefab(string prefabName, System.Action<GameObject, object[]> onLoaded, params object[] parameters);
}
