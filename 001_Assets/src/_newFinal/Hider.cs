/*
 * Switches every Renderer under this object off on HideMessage and on on ShowMessage, including
 * renderers on inactive children.
 */
using UnityEngine;

public class Hider : MonoBehaviour
{
    private void HideMessage()
    {
        Renderer[] list = GetComponentsInChildren<Renderer>(true);
        foreach (Renderer rend in list)
        {
            rend.enabled = false;
        }
    }

    private void ShowMessage()
    {
        Renderer[] list = GetComponentsInChildren<Renderer>(true);
        foreach (Renderer rend in list)
        {
            rend.enabled = true;
        }
    }
}
