// Stand-in for Prime31 Etcetera on Android: the local player sends what the composers hold, so mails and messages are
// written to an Outbox folder and images copied to a Gallery folder under persistentDataPath; a review prompt is printed,
// and an alert is printed and answered by the device's tap on one of its buttons (TapAlertButton).
using System;
using System.IO;
using UnityEngine;

public static class EtceteraAndroid
{
    public static bool isSMSComposerAvailable()
    {
        return true;
    }

    public static void askForReview(int launchesUntilPrompt, int hoursUntilFirstPrompt, int hoursBetweenPrompts, string title, string message, bool isAmazonAppStore)
    {
        Debug.Log("Etcetera review prompt: " + title + " | " + message);
    }

    public static void saveImageToGallery(string pathToPhoto, string title)
    {
        string saved = null;
        if (File.Exists(pathToPhoto))
        {
            saved = Path.Combine(Folder("Gallery"), title + "_" + DateTime.Now.Ticks + Path.GetExtension(pathToPhoto));
            File.Copy(pathToPhoto, saved);
        }
        EtceteraAndroidManager.PhotoChooserFinished(saved);
    }

    private static string[] s_alertButtons;

    // There is no screen to show an alert on: it is printed and stays open until the device taps one of its buttons.
    public static void showAlert(string title, string message, string positiveButton, string negativeButton)
    {
        Debug.Log("Etcetera alert: " + title + " | " + message + " [" + positiveButton + "] [" + negativeButton + "]");
        s_alertButtons = new[] { positiveButton, negativeButton };
    }

    // The host's tap on a button of the open alert: it closes and the plug-in reports the button's text, as its Java side does.
    public static bool TapAlertButton(string button)
    {
        if (s_alertButtons == null || Array.IndexOf(s_alertButtons, button) < 0)
        {
            return false;
        }
        s_alertButtons = null;
        EtceteraAndroidManager.AlertButtonClicked(button);
        return true;
    }

    public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML)
    {
        showEmailComposer(toAddress, subject, text, isHTML, null);
    }

    public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML, string attachmentFilePath)
    {
        Send("mail", "To: " + toAddress + "\nSubject: " + subject + "\nAttachment: " + attachmentFilePath + "\n\n" + text);
    }

    public static void showSMSComposer(string body)
    {
        Send("sms", body);
    }

    private static void Send(string kind, string message)
    {
        File.WriteAllText(Path.Combine(Folder("Outbox"), kind + "_" + DateTime.Now.Ticks + ".txt"), message);
        Debug.Log("Etcetera " + kind + " sent: " + message);
        EtceteraAndroidManager.PromptFinished("Sent");
    }

    private static string Folder(string name)
    {
        return Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, name)).FullName;
    }
}
