// Stand-in for Unity's Social API (game services): sign-in succeeds on the next frame, achievements and the achievements screen are logged.
using System;

namespace UnityEngine
{
    public static class Social
    {
        static Social()
        {
            StandIn.OnReset += () => Active = new SocialPlatforms.Local();
        }

        public static SocialPlatforms.ISocialPlatform Active { get; set; } = new SocialPlatforms.Local();

        public static SocialPlatforms.ILocalUser localUser { get { return Active.localUser; } }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }

        public static void ShowAchievementsUI()
        {
            Active.ShowAchievementsUI();
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowAchievementsUI();
    }

    /// <summary>
    /// The default platform; a new one has its local user signed out.
    /// </summary>
    public class Local : ISocialPlatform, ILocalUser
    {
        private bool signedIn;

        public ILocalUser localUser { get { return this; } }

        public bool authenticated { get { return signedIn; } }

        public void Authenticate(Action<bool> callback)
        {
            // Sign-in here always succeeds, one frame later, whereas a real game service can fail
            // and pass false.
            StandIn.Later(() =>
            {
                signedIn = true;
                Debug.Log("[GameServices] signed in");
                callback(true);
            });
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("[GameServices] achievement " + achievementID + (signedIn ? " " + progress + "%" : " refused: not signed in"));
            bool done = signedIn;
            StandIn.Later(() => callback(done));
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("[GameServices] achievements screen");
        }
    }
}
