/*
 * Bridges the message bus and an ad component. Message subscriptions turn requests to init, load,
 * show or destroy ads into calls on the component, and the component's events come back out as
 * messages such as AD_AVAILABLE, ADS_REWARD_USER and analytics events. Request and show messages
 * carry a placement ID as a string. When constructed without an internet connection it keeps no
 * component and subscribes to nothing, so ad messages then go unanswered.
 */
using System;
using UnityEngine;

public class AdController : AbstractMessenger
{
    protected AppConfig _appConfig;
    protected FyberComponent _fyberComponent;
    
    public AdController(MessageManager messageManager, AppConfig appConfig, bool isConnectedToInternet)
    :base(messageManager)
    {
        // Returning here leaves _appConfig and _fyberComponent null and registers no handler, so
        // no handler below can run against a missing component.
        if(!isConnectedToInternet)
        {
            return;
        }

        _appConfig = appConfig;
        
        _fyberComponent = new FyberComponent();
        
        AddEventListeners();
        AddMessageSubscriptions();
    }
    
    protected void AddEventListeners()
    {
        _fyberComponent.NativeExceptionAction += OnNativeException;
        _fyberComponent.RequestFailed += OnRequestFail;
        _fyberComponent.AdNotAvailable += OnAdUnavailable;
        _fyberComponent.AdAvailable += OnAdAvailable;
        _fyberComponent.AdStarted += OnAdStarted;
        _fyberComponent.AdFinished += OnAdFinished;
        _fyberComponent.RewardUser += OnRewardUser;
    }

    protected void AddMessageSubscriptions()
    {
        Subscribe(GameMessageConfig.ADS_START_INIT, InitAds);
        Subscribe(GameMessageConfig.ADS_REQUEST_REWARDED_VIDEO, RequestRewardedVideo);
        Subscribe(GameMessageConfig.ADS_REQUEST_INTERSTITIAL, RequestInterstitial);
        Subscribe(GameMessageConfig.ADS_REQUEST_BANNER, RequestBanner);
        Subscribe(GameMessageConfig.ADS_SHOW_REWARDED_VIDEO, ShowRewardedVideo);
        Subscribe(GameMessageConfig.ADS_SHOW_INTERSTITIAL, ShowInterstitial);
        Subscribe(GameMessageConfig.ADS_SHOW_BANNER, ShowBanner);
        Subscribe(GameMessageConfig.ADS_DESTROY_BANNER, DestroyBanner);
    }

    protected void InitAdsInEditor(System.Object data)
    {
        SendMessage(GameMessageConfig.ADS_INIT_COMPLETE, null);
    }

    protected void InitAds(System.Object data)
    {
        // ADS_INIT_COMPLETE goes out as soon as the InitFyber call returns, without waiting for
        // any result event.
        _fyberComponent.InitFyber(_appConfig);
        SendMessage(GameMessageConfig.ADS_INIT_COMPLETE, null);
    }
    
    protected void RequestRewardedVideo(System.Object data)
    {
        // A payload that isn't a string throws InvalidCastException here; a null payload passes
        // through as null.
        string tempPlacementID = (string)data;
        _fyberComponent.RequestRewardedVideo(tempPlacementID);
    }

    protected void RequestInterstitial(System.Object data)
    {
        string tempPlacementID = (string)data;
        _fyberComponent.RequestInterstitial(tempPlacementID);
    }
    
    protected void RequestBanner(System.Object data)
    {
        string tempPlacementID = (string)data;
        _fyberComponent.RequestBanner(tempPlacementID);
    }
    
    protected void ShowRewardedVideo(System.Object data)
    {
        // Show calls take no placement ID; here the cast value is used only for the rewarded-ad
        // log.
        string tempPlacementID = (string)data;
        _fyberComponent.ShowRewardedVideo();
        FirebaseManager.LogRewardedAdInititated(tempPlacementID);
    }

    protected void ShowInterstitial(System.Object data)
    {
        string tempPlacementID = (string)data;
        _fyberComponent.ShowInterstitial();
    }
    
    protected void ShowBanner(System.Object data)
    {
        string tempPlacementID = (string)data;
        _fyberComponent.ShowBanner();
    }
    
    protected void DestroyBanner(System.Object data)
    {
        _fyberComponent.DestroyBanner();
    }

    protected void OnNativeException(string info)
    {
        Debug.Log("AdController - Native Exception Event - Details: " + info);      
        // Native exceptions are reported under the AdNativeException event name, with the details
        // in the third field.
        SendMessage(GameMessageConfig.ANALYTICS_GAMEPLAY_EVENT, new Anal.EventData("AdNativeException", string.Empty, info, string.Empty));
    }

    protected void OnRequestFail(string info , string plcmntID)
    {
        Debug.Log("AdController - Ad request failed. Details: " + info);                 
        // The label depends only on the suffix: placement level_rewarded gives
        // rewarded_ad_level_rewarded_failed, while any ID not ending in rewarded, such as
        // level_banner, gives interstitial_level_banner_failed.
        if (plcmntID.EndsWith("rewarded"))
        {
            SendMessage(GameMessageConfig.ANALYTICS_GAMEPLAY_EVENT, new Anal.EventData("AdRequestFailure", "rewarded_ad_" + plcmntID + "_failed", info, string.Empty));
        }
        else
        {
            SendMessage(GameMessageConfig.ANALYTICS_GAMEPLAY_EVENT, new Anal.EventData("AdRequestFailure", "interstitial_" + plcmntID + "_failed", info, string.Empty));
        }
    }

    protected void OnAdUnavailable(string info , string plcmntID)
    {
        Debug.Log("AdController - " + info + " ad is not available");
    }

    protected void OnAdAvailable(string info, string plcmntID)
    {
        // Only the placement ID is forwarded; the info text is dropped.
        SendMessage(GameMessageConfig.AD_AVAILABLE, plcmntID);
    }

    protected void OnAdStarted(string info)
    {

    }

    protected void OnAdFinished(string info)
    {

    }
    
    protected void OnRewardUser(string info)
    {
        // The info string from the component is passed through unchanged as the reward payload.
        SendMessage(GameMessageConfig.ADS_REWARD_USER, info);
        FirebaseManager.LogRewardedAdCompleted();
    }
}
