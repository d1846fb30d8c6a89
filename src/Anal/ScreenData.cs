namespace Anal
{
    /// <summary>
    /// The screen being shown, for screen analytics.
    /// </summary>
    public class ScreenData
    {
        public string currentScreenName;
    }
}
