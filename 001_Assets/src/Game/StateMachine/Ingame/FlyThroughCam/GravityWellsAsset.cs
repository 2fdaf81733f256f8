/*
 * Holds a serialized text asset reference for gravity well data.
 */
using UnityEngine;

public class GravityWellsAsset : MonoBehaviour
{
    [SerializeField]
    private TextAsset m_gravityWellsData = null;
}
