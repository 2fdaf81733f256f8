using UnityEngine;


/// <summary>
/// Empty marker class for a sector definition.
/// </summary>
public class TrackMarkupSectorDefinition : MonoBehaviour
{
}
