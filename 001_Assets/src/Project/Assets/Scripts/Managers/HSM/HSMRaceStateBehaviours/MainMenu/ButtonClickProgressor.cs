/*
 * Exits the state when a button named by the ButtonName static entry is clicked. It subscribes to
 * every matching HSMButtonEventHook under the closest UIRoot on entry and unsubscribes them all on
 * exit.
 */
using System.Collections.Generic;
using UnityEngine;

public class ButtonClickProgressor : HSMUIStateBehaviour 
{
    private const string c_buttonStaticStateKey = "ButtonName";

    private string m_buttonNameToUse;

    private List<HSMButtonEventHook> m_buttonHooks = new List<HSMButtonEventHook>();

    private void StateLoaded()
    {
        m_buttonNameToUse = base.GetStaticState(c_buttonStaticStateKey);
    }

    private void StateEnter()
    {
        if (m_buttonNameToUse != null && ClosestUIParent != null)
        {
            // The true argument includes inactive objects, so hooks on hidden buttons are
            // subscribed too.
            HSMButtonEventHook[] buttonHooks = ClosestUIParent.GetComponentsInChildren<HSMButtonEventHook>(true);
            foreach (HSMButtonEventHook buttonHook in buttonHooks)
            {
                if (buttonHook.name == m_buttonNameToUse)
                {
                    m_buttonHooks.Add(buttonHook);
                    buttonHook.OnClickMethod += OnButtonClicked;
                }
            }
        }
    }

    private bool StateExit()
    {
        foreach (HSMButtonEventHook buttonHook in m_buttonHooks)
        {
            // Unsubscribing before the list is cleared keeps a later entry from adding
            // OnButtonClicked a second time to the same hook.
            buttonHook.OnClickMethod -= OnButtonClicked;
        }

        m_buttonHooks.Clear();

        return true;
    }

    private void OnButtonClicked(GameObject clickedObject)
    {
        base.StateRequestExit(0);
    }
}
