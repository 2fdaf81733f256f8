/*
 * Keeps one static instance that owns the memory context and publishes build and version strings.
 * Awake creates the memory context. Start downloads a version text, then reads the build number
 * from the first line of the change list asset.
 */
using System;
using System.IO;
using UnityEngine;

public class ApplicationContext: MonoBehaviour
{
    private static ApplicationContext s_instance = null;
    /// <summary>
    /// Valid only after Awake has set the static instance.
    /// </summary>
    public static MemoryContext Memory { get { return s_instance.m_memoryContext; } }
    private MemoryContext m_memoryContext = null;
    public static string BuildNumber { get; private set; }
    public static string VersionNumber { get; private set; }
    public static string FullVersionNumber { get; private set; }
    
    [SerializeField]
    private TextAsset m_changeList = null;
    
    [SerializeField]
    private string m_versioniStringPath = string.Empty;

    void Awake()
    {
        s_instance = this;

        m_memoryContext = new MemoryContext();
    }

    System.Collections.IEnumerator Start()
    {
        string URL = BundlesManifestKeeper.BuildURL(m_versioniStringPath);
        WWW downloader = new WWW(URL);
        yield return downloader;
        if (downloader.error == null) // Success
        {
            LoadVersioning(downloader.text);
        }
        else
        {
            // On download failure the text is empty, so ReadLine gives null, VersionNumber becomes
            // null and FullVersionNumber equals BuildNumber alone.
            LoadVersioning(string.Empty);
        }
    }

    void LoadVersioning(string versions)
    {
        StringReader reader = new StringReader(m_changeList.text);
        BuildNumber = reader.ReadLine();

        reader = new StringReader(versions);
        VersionNumber = reader.ReadLine();

        FullVersionNumber = VersionNumber + BuildNumber;

    }
}
