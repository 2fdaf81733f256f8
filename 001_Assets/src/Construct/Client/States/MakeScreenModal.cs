/*
 * Registers the closest UI parent as a modal screen with critical priority on entry, and dismisses
 * that modal when the state exits.
 */
using UnityEngine;

public class MakeScreenModal : HSMUIStateBehaviour
{
    private IClientModalInstance m_instance;

    public MakeScreenModal()
    {
    }

    private void StateEnter()
    {
        m_instance = ModalSystem.MakeScreenModal(ClosestUIParent.gameObject, ModalSystem.ModalPriority.Critical, null);
    }

    private bool StateExit()
    {
        ModalSystem.DismissModal(m_instance);
        return true;
    }
}
