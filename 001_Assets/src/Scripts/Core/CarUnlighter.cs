/*
 * Moves this object's whole hierarchy onto an unlit layer while any trigger collider on the
 * listened layer overlaps it. It moves back onto the lit layer once none do.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarUnlighter : MonoBehaviour 
{
    [SerializeField]
    LayerMask m_layerToSetLit;
    [SerializeField]
    LayerMask m_layerToSetUnlit;
    [SerializeField]
    LayerMask m_layerToListen;

    int m_layerToSetLitValue;
    int m_layerToSetUnlitValue;
    int m_layerToListenValue;

    HashSet<Collider> m_currCollidingObjects = new HashSet<Collider>();

    GameObject m_gameObject;

    void Start()
    {
        m_gameObject = gameObject;

        // Log base 2 turns a single-layer mask into its layer index; for example, mask 256 gives
        // layer 8. Each mask therefore has to hold exactly one layer.
        m_layerToSetLitValue = (int)Mathf.Log(m_layerToSetLit.value, 2);
        m_layerToSetUnlitValue = (int)Mathf.Log(m_layerToSetUnlit.value, 2);
        m_layerToListenValue = (int)Mathf.Log(m_layerToListen.value, 2);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == m_layerToListenValue)
        {
            m_currCollidingObjects.Add(other);
            Utilities.SetLayerRecursively(m_gameObject, m_layerToSetUnlitValue); 
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == m_layerToListenValue)
        {
            m_currCollidingObjects.Remove(other);
        }

        // This check runs on every exit, so any collider leaving while none are tracked re-applies
        // the lit layer.
        if(m_currCollidingObjects.Count == 0)
        {
            Utilities.SetLayerRecursively(m_gameObject, m_layerToSetLitValue);
        }
    }
}
