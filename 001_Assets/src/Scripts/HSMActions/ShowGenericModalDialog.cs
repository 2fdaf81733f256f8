/*
 * Shows an urgent modal dialog from a prefab, filled with Title, Body and Dismiss texts taken from
 * the state's static state. It leaves by exit 0 once the dialog is dismissed, or at once if no
 * dialog instance is returned. Exiting the state dismisses the dialog itself.
 */
using UnityEngine;

public class ShowGenericModalDialog : HSMStateBehaviour
{
    const string c_titleKey = "Title";
    const string c_bodyKey = "Body";
    const string c_dismissKey = "Dismiss";

    [SerializeField]
    private PrefabResource m_dialogPrefab;

    private IClientModalInstance m_instance = null;
    /// <summary>
    /// Set on exit, so a dismissal callback that arrives after exit requests no further exit.
    /// </summary>
    private bool m_alreadyExited = false;

    private void StateEnter()
    {
        // Load the title/body/dismiss information from the static state...
        string title = GetStaticStateSafe<string>(c_titleKey, string.Empty);
        string body = GetStaticStateSafe<string>(c_bodyKey, string.Empty);
        string dismiss = GetStaticStateSafe<string>(c_dismissKey, string.Empty);
        // create a data message box out of those static states...
        MessageBox.MessageBoxData data = null;
        // Message data is passed only when at least one text is non-empty; otherwise data stays
        // null.
        if (title != string.Empty || body != string.Empty || dismiss != string.Empty)
            data = new MessageBox.MessageBoxData() { Title = title, Body = body, Dismiss = dismiss };

        // ... and show the modal attributing those values as data.
        m_instance = ModalSystem.ShowModalDialog(m_dialogPrefab, ModalSystem.ModalPriority.URGENT, data, DialogDismissed);
        if (m_instance == null)
            StateRequestExit(0);

        m_alreadyExited = false;
    }

    void DialogDismissed(IClientModalInstance instance)
    {
        if (!m_alreadyExited)
            StateRequestExit(0);
    }

    private bool StateExit()
    {
        ModalSystem.DismissModal(m_instance);
        m_alreadyExited = true;
        return true;
    }
}
