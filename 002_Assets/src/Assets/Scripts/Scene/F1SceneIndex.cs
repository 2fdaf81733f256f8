/*
 * Marks the content of a scene that SceneManager loads additively. It stores the transforms to
 * hand over and the scene's asset path. After the load, the manager reparents those transforms and
 * destroys this object.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.IO;

public class F1SceneIndex : MonoBehaviour 
{

    /// <summary>
    /// Transforms that SceneManager reparents under the request's root after an additive load; null
    /// entries are skipped there.
    /// </summary>
    [SerializeField] private List<Transform> m_index = new List<Transform>();
    [SerializeField] private string m_indexedScenePath = "UnknownScene";



    public IEnumerable<Transform> Index
    {
        get{ return m_index; }
    }



    /// <summary>
    /// File name without folder or extension, e.g. "Levels/Track.unity" gives "Track".
    /// </summary>
    public string IndexedSceneName
    {
        get 
        {
            return System.IO.Path.GetFileNameWithoutExtension(m_indexedScenePath);
        }
    }

    public string IndexedScenePath
    {
        get
        {
            return m_indexedScenePath;
        }
        set
        {
            m_indexedScenePath = value;
        }
    }



	public void Collect()
	{

	}
}
