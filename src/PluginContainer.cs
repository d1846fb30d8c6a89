using UnityEngine;

/// <summary>
/// Holds the plugin components and reports the app being paused, losing focus or closing.
/// </summary>
public class PluginContainer : MonoBehaviour
{
    public Argo argo;
    public FacebookObject fbObj;

    public delegate void AppStatus(string status);
    public event AppStatus AppPaused;
    public event AppStatus AppLostFocus;
    public event AppStatus AppClosed;

    void OnApplicationPause(bool paused)
    {
        if (paused && AppPaused != null) AppPaused("paused");
    }

    void OnApplicationFocus(bool hasFocus)
    {
        if (!hasFocus && AppLostFocus != null) AppLostFocus("lost_focus");
    }

    void OnApplicationQuit()
    {
        if (AppClosed != null) AppClosed("closed");
    }
}
