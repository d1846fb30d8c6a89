/*
 * Connects a Unity scene to the backend. On Start it downloads a JSON config, lets non-empty
 * inspector fields override it, then builds a Platform and waits for its ready callbacks. Once the
 * platform is ready it hands it to the four loader objects and raises ArgoReady; a download or
 * parse failure raises ArgoUnavailable instead. Nothing replays these events, so a listener that
 * attaches after one has fired misses it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Amazon;
using Amazon.MobileAnalytics.MobileAnalyticsManager;
using Amazon.CognitoSync.SyncManager;
using Normeno.SDK.Argo;
using Normeno.SDK.Argo.Auth;
using UnityEngine;
using UnityEngine.Networking;

public class Argo : MonoBehaviour
{
	[Header("URL")]
	string configUrl = "https://config.example/config.json";

	/// <summary>
	/// Each override replaces the matching downloaded value only when it is not string.Empty; see
	/// SetConfigOverrides.
	/// </summary>
	[Header("Overrides")]
	public string identityPoolId = string.Empty;
	public string region = string.Empty;
	public string analyticsAppId = string.Empty;
	public string androidArnSNS = string.Empty;
	public string dynamoDbPrefix = string.Empty;
	public string gcmProjectId = string.Empty;
	public string iosArnSNS = string.Empty;
	public string s3Bucket = string.Empty;

	private bool _initState;
	public bool InitState { get { return _initState; } }

	/// <summary>
	/// False until a config has loaded and a Platform exists; after that it follows the auth
	/// facade's own flag.
	/// </summary>
	public bool IsAuthenticatedWithArgo { get { return platform != null && platform.Auth.isAuthenticated; } }
	public MobileAnalyticsManager AMZAnalytics { get; private set; }


	protected Platform platform;
	
	protected ServerTime _servTime = new ServerTime("getUserData");
	public ServerTime ServerTime { get { return _servTime; } }
	
	protected ReceiptValidator _judgeJudy = new ReceiptValidator("validateReceipt");
	public ReceiptValidator Validator { get { return _judgeJudy; } }

    protected GameConfigLoader _gameConfig = new GameConfigLoader("getConfig");
	public GameConfigLoader GameConfLoader { get { return _gameConfig; } }

	protected PlayerProfileLoader _playerProfile = new PlayerProfileLoader(string.Empty);
	public PlayerProfileLoader PlayerProfLoader { get { return _playerProfile; } }

	/// <summary>
	/// Static, so every instance sees the identity pool id of the last loaded config; it stays
	/// empty until a config arrives.
	/// </summary>
	public static string cognitoId = string.Empty;

	//	EVENT CODE
	public event ArgoStatus ArgoUnavailable;
	public event ArgoStatus ArgoReady;
	public event ArgoStatus AnalyticsReady;
	public event AuthStatus AuthSyncSuccess;
	public event AuthStatus AuthSyncFailed;
	public event AuthStatus AuthSyncConflict;

	public delegate void ArgoStatus();
	public delegate void AuthStatus();

	private void Start ()
	{
		// Runs before the download starts, and so before OnConfigReceived builds any AWS client.
		UnityInitializer.AttachToGameObject(gameObject);
		StartCoroutine(RequestConfig(configUrl));
	}

	#region Load Config

	protected void OnConfigReceived(string jsonString)
	{
		Config config = new Config();

		// JsonUtility.FromJson throws ArgumentException on malformed JSON; that counts as an
		// unavailable backend and stops here without building a Platform.
		try
		{
			config = JsonUtility.FromJson<Config>(jsonString);
		}
		catch (ArgumentException ignored)
		{
			DispatchNotAvailable();
			return;
		}

		config = SetConfigOverrides(config);
		cognitoId = config.identityPoolId;
		platform = new Platform(config);
		// Handlers are attached before Init because Init raises both ready events synchronously,
		// and attaching afterwards would miss them. Platform raises analytics-ready first, so
		// AnalyticsReady reaches listeners before ArgoReady.
		platform.OnPlatformReady += OnPlatformReady;
		platform.OnAnalyticsReady += OnAnalyticsReady;
		platform.Init();
	}
	
	protected void OnPlatformReady()
	{
		// Execute and Auth only exist after Platform.Init, so this wiring has to wait for the
		// ready callback.
		platform.Execute.OnResponseSuccess += OnResponseSuccess;
		platform.Execute.OnResponseFailure += OnResponseFailure;
		platform.Auth.OnSyncSuccess += OnSyncSuccess;
		platform.Auth.OnSyncFailure += OnSyncFailure;
		platform.Auth.OnSyncConflict += OnSyncConflict;

		// Each loader builds its prefixed function name from platform.Config here; the validator
		// is also handed the profile loader.
		_gameConfig.SetPlatform (platform);
		_playerProfile.SetPlatform (platform);
		_servTime.SetPlatform (platform);
		_judgeJudy.SetPlatform (platform);
		_judgeJudy.SetProfLoader (_playerProfile);


		// InitState turns true only after every loader has its platform, so a listener can use
		// them right away.
		DispatchReady();
	}

	protected void OnAnalyticsReady()
	{
		AMZAnalytics = platform.AnalyticsManager;
		DispatchAnalyticsReady();
	}

	protected void OnSyncSuccess (object sender, SyncSuccessEventArgs e)
	{
		DispatchAuthSyncSuccess ();
	}

	protected void OnSyncFailure (object sender, SyncFailureEventArgs e)
	{
		DispatchAuthSyncFailed ();
	}

	protected void OnSyncConflict (List<SyncConflict> conflicts)
	{
		DispatchAuthSyncConflict ();
	}
	#endregion

	#region Response

	protected void OnResponseSuccess(String sender, String response)
	{
	}

	protected void OnResponseFailure(String sender, System.Exception exception)
	{
		if (exception.Message.StartsWith("Access to Identity") && exception.Message.EndsWith("is forbidden."))
		{
		}
	}

	#endregion

	#region Coroutines

	protected IEnumerator RequestConfig(string configUrl)
	{
		var www = UnityWebRequest.Get(configUrl);
		// Send yields until the request ends. isError covers system-level failures only, so any
		// body text goes on to the JSON parse, even an HTTP error page.
		yield return www.Send();

		if (www.isError)
		{
			Debug.Log(www.error);
			DispatchNotAvailable();
		}
		else
		{
			OnConfigReceived(www.downloadHandler.text);
		}
	}

	#endregion

	#region Config

	protected Config SetConfigOverrides(Config config)
	{
		// Example: with identityPoolId left empty, the downloaded pool id is kept, while setting
		// region to eu-west-1 replaces the downloaded region. qualifier has no override and always
		// comes from the download.
		config.identityPoolId = (identityPoolId != string.Empty) ? identityPoolId : config.identityPoolId;
		config.region = (region != string.Empty) ? region : config.region;
		config.analyticsAppId = (analyticsAppId != string.Empty) ? analyticsAppId : config.analyticsAppId;
		config.androidArnSNS = (androidArnSNS != string.Empty) ? androidArnSNS : config.androidArnSNS;
		config.dynamoDbPrefix = (dynamoDbPrefix != string.Empty) ? dynamoDbPrefix : config.dynamoDbPrefix;
		config.gcmProjectId = (gcmProjectId != string.Empty) ? gcmProjectId : config.gcmProjectId;
		config.iosArnSNS = (iosArnSNS != string.Empty) ? iosArnSNS : config.iosArnSNS;
		config.s3Bucket = (s3Bucket != string.Empty) ? s3Bucket : config.s3Bucket;

		return config;
	}

	#endregion

	#region Proxies

	/// <summary>
	/// These proxies dereference platform, so they throw if called before the config has loaded;
	/// AuthReset then has nothing to reset and does nothing.
	/// </summary>
	public void AuthSave()
	{
		// Save is called without a dataset, so nothing is written locally and only a sync runs.
		platform.Auth.Save();
	}

	public void FBLogin(string accessToken)
	{
		// The facade counts as authenticated as soon as this returns, before the sync it starts
		// reports back.
		platform.Auth.LoginWithFacebook(accessToken);
	}

	public void Logout(){
		// The flag clears at once; the local wipe waits for the sync that AuthFacade.Logout
		// starts.
		platform.Auth.Logout ();
	}

	public void AuthReset(){
		if (platform != null) platform.Auth.AuthReset ();
	}

	#endregion

    #region Events
	/// <summary>
	/// Each Dispatch method checks for null because raising an event that has no subscribers would
	/// throw.
	/// </summary>
	protected void DispatchReady()
	{
		_initState = true;

		if (ArgoReady != null)
		{
			ArgoReady();
		}
	}

	protected void DispatchAnalyticsReady()
	{
		if(AnalyticsReady != null)
		{
			AnalyticsReady();
		}
	}

	protected void DispatchNotAvailable()
	{
		_initState = false;

		if (ArgoUnavailable != null)
		{
			ArgoUnavailable();
		}
	}

	protected void DispatchAuthSyncSuccess()
	{
		if (AuthSyncSuccess != null)
		{
			AuthSyncSuccess ();
		}
	}

	protected void DispatchAuthSyncFailed()
	{
		if (AuthSyncFailed != null)
		{
			AuthSyncFailed ();
		}
	}

	protected void DispatchAuthSyncConflict()
	{
		if (AuthSyncConflict != null)
		{
			AuthSyncConflict ();
		}
	}

    #endregion
}
