/*
 * Starts an asynchronous unload of unused assets and exits once it is done.
 */
using UnityEngine;

public class UnloadUnusedAssets : HSMStateBehaviour
{
    private AsyncOperation m_unloadOp;

    private void StateEnter()
    {
        // The mere presence of the "UnloadTextures" key, whatever its value, also unloads the
        // registered UI material textures first.
        System.Object unloadData = GetStaticState("UnloadTextures");

        if (unloadData != null)
        {
            SDUIMaterialsRegister.UnloadTextures();
        }

        m_unloadOp = Resources.UnloadUnusedAssets();
    }

    private void StateUpdate()
    {
        // Polled each update until the unload finishes.
        if (m_unloadOp.isDone)
        {
            StateRequestExit(HsmExitReason.Normal);
        }
    }
}
