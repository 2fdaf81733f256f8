/*
 * Turns a bundle reference into prefab instances. Instantiate queues a request and makes sure the
 * bundle has been requested. Update then waits for the bundle. Once it is ready, Update starts an
 * async load of the prefab for each request, instantiates the result under the requested root and
 * calls the callback. If the bundle fails, every pending callback gets a null instance. Destroying
 * the component destroys its children and releases the bundle.
 */
using System.Collections.Generic;
using UnityEngine;

public class AssetBundleProxy : BundleProxy
{
    /// <summary>
    /// One pending Instantiate call; Request stays null until the bundle is ready and a load has
    /// been started for it.
    /// </summary>
    private class InstantiateRequest
    {
        public BundleProxy.InstanceCreatedDelegate Callback { get; set; }
        public object[] Parameters { get; set; }
        public Transform Root { get; set; }
        public AssetBundleRequest Request { get; set; }
    }

    [SerializeField]
    AssetDescription m_description = new AssetDescription();

    /// <summary>
    /// New calls land here, not in m_requests, so a callback that calls Instantiate during the loop
    /// below does not change the list being iterated.
    /// </summary>
    private List<InstantiateRequest> m_incomingRequest = new List<InstantiateRequest>();
    private List<InstantiateRequest> m_requests = new List<InstantiateRequest>();
    private List<InstantiateRequest> m_handledRrequests = new List<InstantiateRequest>();
				
	public AssetDescription SceneData { get { return m_description; } }

    public override void Load()
	{
        if (Bundle == null)
        {
            Bundle = BundleCache.RequestBundle(m_description.Path);
        }
	}
	
	public override void Instantiate(Transform newRoot, BundleProxy.InstanceCreatedDelegate callback, params object[] parameters)
	{
		Load();

        m_incomingRequest.Add(new InstantiateRequest { Callback = callback, Parameters = parameters, Root = newRoot });
	}	
			
	void OnDestroy()
	{
        Unload();
	}

    void Update()
    {
        if (Bundle == null)
        {
            return;
        }

        if (Bundle.IsReady)
        {
            if (m_incomingRequest.Count > 0)
            {
                m_requests.AddRange(m_incomingRequest);
                m_incomingRequest.Clear();
            }

            for (int i = 0; i < m_requests.Count; i++)
            {
                InstantiateRequest r = m_requests[i];

                if (r.Request == null)
                {
                    // Every request starts its own LoadAsync of the same prefab, even when several
                    // are queued.
                    r.Request = Bundle.Bundle.LoadAsync(m_description.PrefabName, typeof(GameObject));
                }

                // A request whose load is not done yet stays in m_requests and is checked again
                // next frame.
                if (r.Request != null && r.Request.isDone && r.Request.asset != null)
                {
                    GameObject go = Instantiate(r.Request.asset) as GameObject;

                    if (go != null && r.Root != null)
                    {
                        go.transform.parent = r.Root;
                    }

                    if (r.Callback != null)
                    {
                        r.Callback(go,  r.Parameters);
                    }

                    m_handledRrequests.Add(r);
                }
            }

            // Handled requests are removed only after the loop, so the indices stay valid while
            // iterating.
            if (m_handledRrequests.Count > 0)
            {
                m_requests.RemoveAll(x => { return m_handledRrequests.Contains(x); });
                m_handledRrequests.Clear();
            }
        }
        else if (Bundle.Error != null)
        {
            // The downloader nulls the bundle on failure, so IsReady is false here. Each queued
            // request is answered once with a null instance and then dropped.
            m_requests.AddRange(m_incomingRequest);
            m_incomingRequest.Clear();

            for (int i = 0; i < m_requests.Count; i++)
            {
                if (m_requests[i].Callback != null)
                {
                    m_requests[i].Callback(null, m_requests[i].Parameters);
                }
            }

            m_requests.Clear();
        }
    }
}
