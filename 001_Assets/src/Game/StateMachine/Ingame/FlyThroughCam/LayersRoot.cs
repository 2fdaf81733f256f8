/*
 * Exposes a serialized list of layer names; callers receive the list itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class LayersRoot : MonoBehaviour
{
    [SerializeField]
    private List<string> m_layers = new List<string>();

    public List<string> Layers
    {
        get { return m_layers; }
    }
}
