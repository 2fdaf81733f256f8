using UnityEngine;

/// <summary>
/// The build's change-list, read from the "ChangeList" text resource; "local..." marks a developer build.
/// </summary>
public static class VersionCL
{
    private const string c_changeListResource = "ChangeList";

    public static string GetChangeListFromResource()
    {
        TextAsset changeList = Resources.Load(c_changeListResource) as TextAsset;
        return changeList.text.Trim();
    }
}
