/*
 * Finds the UIRoot for the bound HSM state by checking the state's instantiated logic root, then
 * its children, then repeating on each parent state.
 */
using UnityEngine;

public class HSMUIStateBehaviour : HSMStateBehaviour 
{
    private UIRoot m_boundUIRoot;

    protected UIRoot ClosestUIParent
    {
        get
        {
            // Only a found root is cached; while none exists the search reruns on every access and
            // returns null.
            if(m_boundUIRoot == null)
            {
                m_boundUIRoot = GetUIRootTraverseUp(this.GetBoundState());
            }

            return m_boundUIRoot;
        }
    }

	UIRoot GetUIRootTraverseUp(HSMState hsmState)
    {
        UIRoot result = null;

        if(hsmState.InstantiatedLogicRoot != null)
        {
            result = hsmState.InstantiatedLogicRoot.GetComponent<UIRoot>();
            if (result == null)
            {
                result = hsmState.InstantiatedLogicRoot.GetComponentInChildren<UIRoot>();
            }
        }

        if (result == null && hsmState.ParentState != null)
        {
            return GetUIRootTraverseUp(hsmState.ParentState);
        }

        return result;
    }
}
