/*
 * Waits until the shared store singleton is initialised, leaving by exit 0 on success or when it
 * already was, and by exit 1 on failure. The event handlers are attached on entry and detached on
 * exit.
 */
using UnityEngine;
using Elvevik.iAP;

public class InitialiseStoreIfNecessary : HSMStateBehaviour
{
    [SerializeField]
    ProductListAsset m_products = null;

    /// <summary>
    /// Records that handlers were added, so StateExit removes them only when StateEnter attached
    /// them.
    /// </summary>
    bool m_isAttached = false;

    private void StateEnter()
    {
        if (!Store.Instance.IsInitalised)
        {
            Store.Instance.InitSuccessful += OnInitSuccessful;
            Store.Instance.InitFailed += OnInitFailed;
            m_isAttached = true;
        }
        else
        {
            StateRequestExit(0);
            return;
        }

        // When initialisation is already running, no second request is made and only the
        // subscribed events are awaited.
        if (!Store.Instance.IsInitalised && !Store.Instance.IsBusy)
        {
            Store.Instance.Initialise(Store.Instance.ConvertToBaseProducts(m_products.m_f1Products));
        }
    }

    private bool StateExit()
    {
        if (m_isAttached)
        {
            Store.Instance.InitSuccessful -= OnInitSuccessful;
            Store.Instance.InitFailed -= OnInitFailed;
        }
        m_isAttached = false;
        return true;
    }

    void OnInitSuccessful()
    {
        StateRequestExit(0);
    }

    void OnInitFailed()
    {
        StateRequestExit(1);
    }
}
