// Stand-in for the PlayHaven SDK: shows no content; it prints each placement asked for.
using UnityEngine;

public static class PlayHavenManager
{
    public static void ContentRequest(string placement)
    {
        Debug.Log("PlayHaven: content request " + placement + " (stand-in, no content)");
    }
}
