using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// The game's wrapper of Google Play game services over Unity's Social API.
/// </summary>
public class GPGameServices
{
    public delegate void GameServiceAction();

    public event GameServiceAction LogInComplete;
    public event GameServiceAction LogInFailed;

    public void SignIn()
    {
        Social.localUser.Authenticate(success =>
        {
            GameServiceAction done = success ? LogInComplete : LogInFailed;
            if (done != null) done();
        });
    }

    /// <summary>
    /// A fresh default platform has no one signed in.
    /// </summary>
    public void SignOut()
    {
        Social.Active = new Local();
    }

    public void ReportAchievement(string id, float progress)
    {
        Social.ReportProgress(id, progress, success =>
        {
            if (!success)
            {
                Debug.Log("GPGameServices - achievement not reported: " + id);
            }
        });
    }

    public void ShowAchievements()
    {
        Social.ShowAchievementsUI();
    }
}
