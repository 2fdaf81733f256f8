/*
 * Loads a scene through SceneManager and gives its root object to a caller as an instance.
 * Instantiate sends a request carrying the caller's parent and callback, and Instantiated is the
 * request's OnLoaded. That method reparents the created root and invokes the callback. Bundle and
 * Unload refer only to the most recent request.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class SceneBundleProxy : BundleProxy
{
    /// <summary>
    /// Extends the load request with the target parent, the caller's callback and its arguments,
    /// which Instantiated reads back.
    /// </summary>
    private class InstanceRequest : SceneManager.SceneLoadRequest
    {
        public Transform NewParent { get; set; }
        public BundleProxy.InstanceCreatedDelegate InstanceCreated { get; set; }
        public object[] CallbackParams { get; set; }
    }


    [SerializeField]
    private SceneDescription m_descrition = new SceneDescription();

    private InstanceRequest m_request;


    public SceneDescription SceneData
    {
        get { return m_descrition; }
    }

    public override void Load()
    {
        /* empty. */
    }

    public override void Instantiate(
        Transform newRoot,
        BundleProxy.InstanceCreatedDelegate callback,
        params object[] parameters)
    {
        // Replaces any earlier request, so Bundle and Unload afterwards refer only to this one.
        m_request =
            new InstanceRequest
            {
                Description = m_descrition,
                OnLoaded = Instantiated,
                NewParent = newRoot,
                InstanceCreated = callback,
                CallbackParams = parameters
            };
        SceneManager.Instance.RequestScene(m_request);
    }

    private void Instantiated(SceneManager.SceneLoadRequest request)
    {
        // SceneRoot is null when SceneManager finished without loading, such as with an empty
        // scene name, and then the callback is not invoked.
        if (request.SceneRoot != null)
        {
            InstanceRequest instanceRequest = request as InstanceRequest;
            if (instanceRequest != null)
            {
                instanceRequest.SceneRoot.parent = instanceRequest.NewParent;

                if (instanceRequest.InstanceCreated != null)
                {
                    instanceRequest.InstanceCreated(instanceRequest.SceneRoot.gameObject, instanceRequest.CallbackParams);
                }
            }
        }
    }

    public override IBundleReference Bundle
    {
        get
        {
            // Null until a request exists, and stays null when SceneManager loaded the scene
            // without a bundle.
            if (m_request != null)
            {
                return m_request.BundleReference;
            }
            else
            {
                return null;
            }
        }
        set
        {
            throw new NotSupportedException("Bundle of a scene proxy cannot be set.");
        }
    }

    public override void Unload()
    {
        if (m_request != null)
        {
            BundleCache.ReleaseBundle(m_request.BundleReference);
        }
        m_request = null;
        base.Unload();
    }
}
