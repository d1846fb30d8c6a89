/*
 * Wraps the Facebook Unity SDK for one scene object. It initializes the SDK on Start, runs
 * read-permission login, shares a feed link, fetches the user's profile through the Graph API and
 * logs purchases. Results come back through SDK callbacks, which turn them into parameterless
 * events. Listeners then read the outcome through properties such as userData or FBUserIsLoggedIn.
 * Apart from the cached profile, the only state shared across calls is the login-in-progress flag:
 * LoginReadPerms raises it and either login dispatcher lowers it.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FacebookObject : MonoBehaviour
{
	public delegate void FaceBookAuth();

	/// <summary>
	/// True from LoginReadPerms until DispatchLoginSuccess or DispatchLoginFailed runs; nothing
	/// else resets it.
	/// </summary>
	bool _isLoginInProgress = false;
	protected FacebookJSON _userData;

	//Login Delegates
	public event FaceBookAuth OnLoginAvailable;
	public event FaceBookAuth OnLoginSuccess;
	public event FaceBookAuth OnLoginFailed;

	//Data request delegate
	public event FaceBookAuth OnGraphAPIResult;

    public bool FBUserIsLoggedIn
    {
        get { return Facebook.Unity.FB.IsLoggedIn; }
    }

    public bool FBLoginInProgress
    {
        get { return _isLoginInProgress; }
    }

    public bool FBIsInited
    {
        get { return Facebook.Unity.FB.IsInitialized; }
    }

    public AccessToken currentAccessToken
    {
        get{return AccessToken.CurrentAccessToken;}
    }

    public string FBAuthToken
	{
		// Reads CurrentAccessToken with no login check, so test FBUserIsLoggedIn before using this
		// or FBUserID.
		get { return AccessToken.CurrentAccessToken.TokenString; }
    }

	public string FBUserID
	{
		get { return AccessToken.CurrentAccessToken.UserId; }
    }

	public FacebookJSON userData
	{
		get { return _userData; }
	}

	void Start()
	{
		InitAndActivate();
	}

	public void InitAndActivate()
    {
        // If the SDK is already initialized nothing happens, so OnLoginAvailable fires only when
        // this call performed the initialization.
        if (!Facebook.Unity.FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            Facebook.Unity.FB.Init(() =>
            {
                Facebook.Unity.FB.ActivateApp();
                DispatchLoginAvailable();
            });
        }
    }
    #region Login / out

    public void LoginReadPerms()
	{
		_isLoginInProgress = true;

		if (!Facebook.Unity.FB.IsInitialized)
        {
            InitAndActivate();
        }

		// An existing session skips the SDK dialog and reports success straight away.
		if (Facebook.Unity.FB.IsLoggedIn)
		{
			DispatchLoginSuccess();
		}
		else
		{
			// The SDK reports back through AuthCallback, which decides success or failure from
			// IsLoggedIn rather than from the result object.
			Facebook.Unity.FB.LogInWithReadPermissions(new List<string>() { "public_profile", "email", "user_friends" }, AuthCallback);
		}
	}

	public void LogoutFB()
	{
		if (Facebook.Unity.FB.IsLoggedIn)
		{
			Facebook.Unity.FB.LogOut();
		}
    }

    public void ShareNewsFeed()
    {
        if(Facebook.Unity.FB.IsLoggedIn)
        {
            Facebook.Unity.FB.FeedShare(
                string.Empty,
                new Uri("https://www.thingOfInterest.com"),
                "Name of Link",
                "Caption for link",
                "Description for link",
                new Uri("https://www.thingOfInterest.com/picture.png"),
                "Media Source",
                null);
        }
        else
        {
            // Without a session this only starts login; the share is not retried once login
            // succeeds.
            LoginReadPerms();
        }
    }

    #endregion

    #region Public Data Requests

    public void RequestUserData()
	{
		// The response arrives in GraphAPICallback, which rebuilds userData from these fields.
		Facebook.Unity.FB.API("/me?fields=first_name,last_name,email,gender,locale,age_range", HttpMethod.GET, GraphAPICallback);
	}

	#endregion

	#region Private Callbacks

	void AuthCallback(ILoginResult result)
	{
		if (Facebook.Unity.FB.IsLoggedIn)
		{
			DispatchLoginSuccess();
		}
		else
		{
			DispatchLoginFailed();
		}
	}

	#endregion

	#region Public helpers
	protected void DispatchLoginAvailable()
	{
		if (OnLoginAvailable != null)
			OnLoginAvailable();
	}

	protected void DispatchLoginSuccess()
	{
		_isLoginInProgress = false;

		if (OnLoginSuccess != null)
			OnLoginSuccess();
	}

	protected void DispatchLoginFailed()
	{
		_isLoginInProgress = false;

		if (OnLoginFailed != null)
			OnLoginFailed();
	}
	#endregion

	public void LogPurchasedIAP(Anal.PurchaseData purchaseData)
	{
		Dictionary<string,object> inAppPurchaseData = new Dictionary<string, object>();
        inAppPurchaseData["productID"] = purchaseData.itemUniqueID;

        // float.Parse throws if transactionRevenue is not a number in the current culture's
        // format, and in that case nothing is logged.
        float price = float.Parse(purchaseData.transactionRevenue);		
		FB.LogPurchase((float)price, purchaseData.transactionCurrencyCode, inAppPurchaseData);
    }


    #region Callbacks

    protected void GraphAPICallback(IGraphResult result)
    {
		// Each key is read on its own, so a field absent from the response doesn't stop the others
		// from being read.
		Dictionary<string, object> data = (Dictionary<string, object>) result.ResultDictionary;

		//Generate FacebookJSON from dictionary
		_userData = new FacebookJSON();
		Facebook.Unity.Utilities.TryGetValue<string> (data, "id", out _userData.id );
		Facebook.Unity.Utilities.TryGetValue<string> (data, "email", out _userData.email );
		Facebook.Unity.Utilities.TryGetValue<string> (data, "first_name", out _userData.first_name );
		Facebook.Unity.Utilities.TryGetValue<string> (data, "last_name", out _userData.last_name );
		Facebook.Unity.Utilities.TryGetValue<string> (data, "gender", out _userData.gender );
		Facebook.Unity.Utilities.TryGetValue<string> (data, "locale", out _userData.locale );

		// age_range arrives as a nested dictionary, so min and max are read from it only when it
		// is present, and both are kept as strings.
		Dictionary<string, object> tempData;
		//age min/max
		if ( Facebook.Unity.Utilities.TryGetValue<Dictionary<string, object>> (data, "age_range", out tempData) ){
			Facebook.Unity.Utilities.TryGetValue<string> (tempData, "min", out _userData.age_min );
			Facebook.Unity.Utilities.TryGetValue<string> (tempData, "max", out _userData.age_max );
		}

		// Listeners run after _userData is replaced, so userData already holds the new profile
		// when they read it.
		if (OnGraphAPIResult != null)
		{
			OnGraphAPIResult();
		}
    }

    #endregion
}
