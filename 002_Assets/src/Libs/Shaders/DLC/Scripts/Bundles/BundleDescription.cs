/*
 * Serializable base that holds a bundle path, empty by default.
 */
using UnityEngine;
using System;

[Serializable]
public class BundleDescription
{
    [SerializeField]
    private string m_path = string.Empty;

    public virtual string Path
    {
        get { return m_path; }
        set { m_path = value; }
    }
}
