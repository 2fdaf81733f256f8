/*
 * Restores completed store transactions, leaving by exit 0 when restoring finishes and by exit 1
 * when it fails.
 */
using UnityEngine;
using Elvevik.iAP;

public class RestoreAllPurchases : HSMStateBehaviour
{
    private void StateEnter()
    {
        // Attached before the request, so an outcome raised during the call still reaches the
        // handlers.
        Store.Instance.RestoreFinished += RestoreFinished;
        Store.Instance.RestoreFailed += RestoreFailed;

        Store.Instance.RestoreCompletedTransactions();
    }

    private bool StateExit()
    {
        Store.Instance.RestoreFinished -= RestoreFinished;
        Store.Instance.RestoreFailed -= RestoreFailed;
        return true;
    }

    void RestoreFinished()
    {
        StateRequestExit(0);
    }

    void RestoreFailed()
    {
        StateRequestExit(1);
    }
}
