// Stand-in for the native share sheet plugin: the sheet's text is logged.
using UnityEngine;

public static class NativeShare
{
    public static void ShareScreenshotWithText(MonoBehaviour owner, string text, string url, string screenshotName)
    {
        Debug.Log("[NativeShare] " + screenshotName + ": " + text + url);
    }
}
