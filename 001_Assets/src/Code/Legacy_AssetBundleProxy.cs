/*
 * Queues requests to instantiate one prefab from an asset bundle and serves them once the bundle
 * is ready. Instantiate makes sure the bundle is requested and adds a request to an incoming list.
 * Each frame, Update moves incoming requests into the active list and starts an asynchronous load
 * for each. When a load is done, it creates the instance, parents it under the request's root and
 * calls the request's callback. Destroying the component unloads the bundle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class Legacy_AssetBundleProxy : BundleProxy
{
    /// <summary>
    /// One pending instantiation: the caller's root, callback and parameters, plus the asynchronous
    /// load that Update starts for it.
    /// </summary>
    private class InstantiateRequest
    {
        public InstanceCreatedDelegate Callback { get; set; }
        public object[] Parameters { get; set; }
        public AssetBundleRequest Request { get; set; }
        public Transform Root { get; set; }
    }
    
    [SerializeField]
    private AssetDescription m_description = new AssetDescription();
    public AssetDescription SceneData { get { return m_description; } }

    /// <summary>
    /// Instantiate fills this list and only Update drains it, so a callback that calls Instantiate
    /// during the loop never changes the list being iterated.
    /// </summary>
    private List<InstantiateRequest> m_incomingRequest = new List<InstantiateRequest>();
    private List<InstantiateRequest> m_requests = new List<InstantiateRequest>();
    private List<InstantiateRequest> m_handledRrequests = new List<InstantiateRequest>();

    public override void Load()
    {
        // Only the first call requests the bundle from the cache; later calls reuse it.
        if (Bundle ==  null)
        {
            Bundle = BundleCache.RequestBundle(m_description.Path);
        }
    }

    public override void Instantiate(Transform newRoot, InstanceCreatedDelegate callback, params object[] parameters)
    {
        Load();
        
        m_incomingRequest.Add(new InstantiateRequest()
            {
                Callback = callback,
                Parameters = parameters,
                Root = newRoot,
            });
    }

    void OnDestroy()
    {
        Unload();
    }

    void Update()
    {
        if(Bundle==null)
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
                InstantiateRequest req = m_requests[i];

                if (req.Request == null)
                {
                    // Every request starts its own load, so three queued requests mean three loads
                    // of the same prefab.
                    req.Request = Bundle.Bundle.LoadAsync(m_description.PrefabName, typeof(GameObject));
                }

                if (req.Request != null && req.Request.isDone && req.Request.asset != null)
                {
                    // We can instantiate our prefab
                    GameObject instance = Instantiate(req.Request.asset) as GameObject;
                    if (instance != null)
                    {
                        instance.transform.parent = req.Root;
                    }

                    if (req.Callback != null)
                    {
                        req.Callback(instance, req.Parameters);
                    }

                    m_handledRrequests.Add(req);
                }
            }

            if(m_handledRrequests.Count > 0)
            {
                // Removal waits until after the loop, because removing inside it would shift
                // indices and skip requests.
                m_requests.RemoveAll(x => m_handledRrequests.Contains(x));
                m_handledRrequests.Clear();
            }
        }
        else if(Bundle.Error != null)
        {
        }
    }
}
