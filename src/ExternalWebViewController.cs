using UnityEngine;

#if UNITY_IPHONE
using UnityEngine.iOS;
#endif

public class ExternalWebViewController : AbstractMessenger
{
	protected AppConfig _appConfig;

	public ExternalWebViewController (MessageManager messageManager, AppConfig appConfig)
	:base(messageManager)
	{
		_appConfig = appConfig;
		AddMessageSubscriptions();
	}

	protected void AddMessageSubscriptions()
	{
		Subscribe(GameMessageConfig.NATIVE_VIEW_TWITTER_SHARE, OnTwitterShare);
		Subscribe(GameMessageConfig.NATIVE_VIEW_FB_SHARE, OnFBShare);
		Subscribe(GameMessageConfig.NATIVE_VIEW_RATE_APP, OnAppStoreRate);
		Subscribe(GameMessageConfig.NATIVE_VIEW_EMAIL_SUPPORT, OnEmailSupport);
	}

	protected void OnTwitterShare(System.Object data)
	{
		Application.OpenURL("http://twitter.com");
	}

	protected void OnFBShare(System.Object data)
	{
		Application.OpenURL("http://facebook.com");
	}

	protected void OnAppStoreRate(System.Object data)
	{	
#if UNITY_IPHONE
		Device.RequestStoreReview();
#else
		Application.OpenURL("market://details?id=com.normenouk.silhouwhat");
#endif
	}

	protected void OnEmailSupport(System.Object data)
	{
		Application.OpenURL("mailto:support@studio.example");
	}
}
