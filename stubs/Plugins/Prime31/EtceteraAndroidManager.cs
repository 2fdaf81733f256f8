// Stand-in for Prime31 Etcetera's EtceteraAndroidManager: the events by which the EtceteraAndroid stand-in answers.
using System;

public static class EtceteraAndroidManager
{
    public static event Action photoChooserCancelledEvent;
    public static event Action<string> photoChooserSucceededEvent;
    public static event Action<string> promptFinishedWithTextEvent;
    public static event Action<string> alertButtonClickedEvent;
    public static event Action alertCancelledEvent;

    internal static void PhotoChooserFinished(string path)
    {
        if (path == null && photoChooserCancelledEvent != null)
        {
            photoChooserCancelledEvent();
        }
        else if (path != null && photoChooserSucceededEvent != null)
        {
            photoChooserSucceededEvent(path);
        }
    }

    internal static void AlertButtonClicked(string button)
    {
        if (alertButtonClickedEvent != null)
        {
            alertButtonClickedEvent(button);
        }
    }

    internal static void PromptFinished(string text)
    {
        if (promptFinishedWithTextEvent != null)
        {
            promptFinishedWithTextEvent(text);
        }
    }
}
