/*
 * Wraps the ad network with one stored ad per format. Each Request method asks AdNetwork for its
 * format. On success, the ad goes into that format's field and AdAvailable is raised with the
 * format name; on failure, RequestFailed is raised with the reason. Show plays the stored ad and
 * reports start, finish and reward with the ad's placement ID. With no stored ad, it raises
 * AdNotAvailable with an empty placement. Rewarded videos and interstitials are cleared as soon as
 * they are shown, so each needs a new request, while the banner stays until DestroyBanner.
 */
using System;
using FyberPlugin;

/// <summary>
/// The game's wrapper of the ad network: keeps one loaded ad per format and raises what happens to
/// it. Availability events name the format; started, finished and reward carry the placement ID.
/// </summary>
public class FyberComponent
{
    public delegate void AdInfoAction(string info);
    public delegate void AdRequestAction(string info, string placementId);

    public event AdInfoAction NativeExceptionAction;
    public event AdRequestAction RequestFailed;
    public event AdRequestAction AdNotAvailable;
    public event AdRequestAction AdAvailable;
    public event AdInfoAction AdStarted;
    public event AdInfoAction AdFinished;
    public event AdInfoAction RewardUser;

    private Ad _rewardedVideo;
    private Ad _interstitial;
    private Ad _banner;

    public void InitFyber(AppConfig appConfig)
    {
        AdNetwork.Start();
    }

    public void RequestRewardedVideo(string placementId)
    {
        Request(AdFormat.RewardedVideo, placementId, ad => _rewardedVideo = ad);
    }

    public void RequestInterstitial(string placementId)
    {
        Request(AdFormat.Interstitial, placementId, ad => _interstitial = ad);
    }

    public void RequestBanner(string placementId)
    {
        Request(AdFormat.Banner, placementId, ad => _banner = ad);
    }

    public void ShowRewardedVideo()
    {
        Show(_rewardedVideo, AdFormat.RewardedVideo);
        // The field is cleared as soon as Show is called, not when the ad finishes; the callbacks
        // captured the ad, so they still report its placement.
        _rewardedVideo = null;
    }

    public void ShowInterstitial()
    {
        Show(_interstitial, AdFormat.Interstitial);
        _interstitial = null;
    }

    /// <summary>
    /// The banner stays loaded until DestroyBanner.
    /// </summary>
    public void ShowBanner()
    {
        Show(_banner, AdFormat.Banner);
    }

    public void DestroyBanner()
    {
        if (_banner != null) _banner.Close();
        _banner = null;
    }

    protected void Request(AdFormat format, string placementId, Action<Ad> keep)
    {
        AdNetwork.Request(format, placementId, ad =>
        {
            // A later successful request for the same format replaces the ad stored before it.
            keep(ad);
            if (AdAvailable != null) AdAvailable(format.ToString(), placementId);
        }, reason =>
        {
            if (RequestFailed != null) RequestFailed(reason, placementId);
        });
    }

    protected void Show(Ad ad, AdFormat format)
    {
        if (ad == null)
        {
            // The placement is empty because no ad is stored to name one.
            if (AdNotAvailable != null) AdNotAvailable(format.ToString(), string.Empty);
            return;
        }
        ad.Show(() => { if (AdStarted != null) AdStarted(ad.PlacementId); },
                () => { if (AdFinished != null) AdFinished(ad.PlacementId); },
                () => { if (RewardUser != null) RewardUser(ad.PlacementId); });
    }
}
