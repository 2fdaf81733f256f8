using UnityEngine;
using System;

/// <summary>
/// Holds only the most recent loading screen, and DismissLoadingScreen acts on that one alone.
/// </summary>
public class LoadingSystem
{
    private static IClientModalInstance m_currentLoadingScreen;

    /// <summary>
    /// Shows the loading screen.
    ///</summary>
    /// <param name="resource">Prefab resource.</param>
    public static void ShowLoadingScreen(PrefabResource resource)
    {
        // Both overloads show the screen at BELOW_LOADING_SCREEN priority.
        m_currentLoadingScreen = ModalSystem.ShowModalDialog(resource, ModalSystem.ModalPriority.BELOW_LOADING_SCREEN);
    }

    /// <summary>
    /// Shows the loading screen.
    /// </summary>
    /// <param name="prefab">Prefab.</param>

    public static void ShowLoadingScreen(GameObject prefab)
    {
        m_currentLoadingScreen = ModalSystem.ShowModalDialog(prefab, ModalSystem.ModalPriority.BELOW_LOADING_SCREEN);
    }

    public static void DismissLoadingScreen()
    {
        // The reference is kept after dismissal, so IsGone can still read its state.
        ModalSystem.DismissModal(m_currentLoadingScreen);
    }

    /// <summary>
    /// Finds the boundbutton inside of the loading screen and binds this delegate to it.
    /// </summary>
    public static void ActivateTapToContiuneAndWait(Action delegateToInvokeOnTap)
    {
        DebugUtils.Assert(m_currentLoadingScreen != null, "Loading system must be active in order to invoke ActivateTapToContiuneAndWait");
        ActivateTapToContinue tapWaiter = m_currentLoadingScreen.UIRoot.GetComponentInChildren<ActivateTapToContinue>();
        DebugUtils.Assert(tapWaiter != null, "Warning! Activating tap to continue on loading screen, but no tap to continue bound on loading screen. Potential dead state!");
        if (tapWaiter != null)
        {
            // Delegates accumulate. Each call adds another one, and it stays until
            // ClearBoundTapWaiters runs.
            tapWaiter.m_tapOccurred += delegateToInvokeOnTap;
            tapWaiter.Activate();
        }
    }

    /// <summary>
    /// Finds the boundbutton inside of the loading screen and checks if it is waiting on a delegate
    /// </summary>
    public static bool IsWaitingForTap()
    {
        if (m_currentLoadingScreen != null && (m_currentLoadingScreen.UIRoot != null))
        {
            ActivateTapToContinue tapWaiter = m_currentLoadingScreen.UIRoot.GetComponentInChildren<ActivateTapToContinue>();
            // Any bound delegate counts as waiting.
            if ((tapWaiter != null) && (tapWaiter.m_tapOccurred != null))
            {
                return true;
            }
        }
        return false;
    }
        
    /// <summary>
    /// Force invoke is waiting for tap
    /// </summary>
    public static void ForceTapToContinue()
    {
        if (m_currentLoadingScreen != null)
        {
            ActivateTapToContinue tapWaiter = m_currentLoadingScreen.UIRoot.GetComponentInChildren<ActivateTapToContinue>();
            if ((tapWaiter != null) && (tapWaiter.m_tapOccurred != null))
            {
                // Invokes the bound delegates directly. This call does not unbind them.
                tapWaiter.m_tapOccurred();
            }
        }
    }

    /// <summary>
    /// Clears all of the delegates waiting in the loading screen tap waiter.
    /// </summary>
    public static void ClearBoundTapWaiters()
    {
        DebugUtils.Assert(m_currentLoadingScreen != null, "Loading system must be active in order to invoke ActivateTapToContiuneAndWait");
        ActivateTapToContinue tapWaiter = m_currentLoadingScreen.UIRoot.GetComponentInChildren<ActivateTapToContinue>();
        if (tapWaiter != null)
        {
            // Drops every delegate, including those added by earlier calls.
            tapWaiter.m_tapOccurred = null;
        }
    }

    /// <summary>
    /// Gets a value indicating whether this <see cref="LoadingSystem"/> is appearing or not.
    /// </summary>
    /// <value><c>true</c> if is appearing; otherwise, <c>false</c>.</value>
    public static bool IsAppearing
    {
        get
        {
            // Relies on ModalState being ordered, with values below RUNNING meaning the screen is
            // still coming in.
            return m_currentLoadingScreen.State < ModalSystem.ModalState.RUNNING;
        }
    }

    /// <summary>
    /// Gets a value indicating whether this <see cref="LoadingSystem"/> is gone or not.
    /// </summary>
    /// <value><c>true</c> if is gone; otherwise, <c>false</c>.</value>
    public static bool IsGone
    {
        get
        {
            return m_currentLoadingScreen.State == ModalSystem.ModalState.GONE;
        }
    }
}
