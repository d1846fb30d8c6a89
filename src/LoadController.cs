/*
 * Handles loading and saving in response to messages. Bundled config and assets are read through
 * the Resources loaders into AppConfig and the managers. The player profile is written to
 * playerProfile.json, and Argo's cloud loaders fetch the game config and fetch or save the
 * profile. This class also runs Facebook login, logout and sharing, and the Argo account sync that
 * follows a login. Most asynchronous plugin calls use one-shot listeners: the request subscribes a
 * handler, and the handler unsubscribes itself before acting, so repeated requests don't stack
 * handlers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LoadController : AbstractMessenger
{
    private PackManager _packManager;
    private SpriteManager _spriteManager;
    private TextManager _textManager;
    private AudioManager _audioManager;

    protected AppConfig _appConfig;
    
    protected ResourcesAudioLoader _resourcesAudioLoader;
    protected ResourcesPackLoader _resourcesPackLoader;
    protected ResourcesSpriteLoader _resourcesSpriteLoader;
    protected ResourcesTextLoader _resourcesTextLoader;
    protected ResourcesConfigLoader _resourcesConfigLoader;

    private GameConfigJSON _gameConfCached;
    private PlayerProfileJSON _playerProfileCached;

    protected PluginContainer _pluginContainer;
    protected Argo _argo;
    protected FacebookObject _fbObj;

    /// <summary>
    /// Read once at construction. It only decides whether cloud profile saves are subscribed.
    /// </summary>
    protected bool _isConnectedToInternet;

    public LoadController(MessageManager messageManager, AppConfig config, PackManager packManager, SpriteManager spriteManager, TextManager textmanager, AudioManager audioManager, PluginContainer pluginContainer, bool isconnectedToInternet) : base(messageManager)
    {
        _packManager = packManager;
        _spriteManager = spriteManager;
        _textManager = textmanager;
        _audioManager = audioManager;
        _appConfig = config;
        _argo = pluginContainer.argo;
        _fbObj = pluginContainer.fbObj;
        _pluginContainer = pluginContainer;
        _isConnectedToInternet = isconnectedToInternet;

        _resourcesConfigLoader = new ResourcesConfigLoader();
        _resourcesPackLoader = new ResourcesPackLoader();
        _resourcesSpriteLoader = new ResourcesSpriteLoader();
        _resourcesTextLoader = new ResourcesTextLoader();
        _resourcesAudioLoader = new ResourcesAudioLoader();

        AddMessageSubscriptions();
    }

    protected void AddMessageSubscriptions()
    {
        Subscribe(GameMessageConfig.LOAD_CONFIG, new MessageHandler(OnLoadConfig));
        Subscribe(GameMessageConfig.LOAD_ASSETS, new MessageHandler(OnLoadAssets));
        Subscribe(GameMessageConfig.SAVE_PLAYER_PROFILE, new MessageHandler(OnSavePlayerProfile));
        Subscribe(GameMessageConfig.DELETE_PLAYER_PROGRESS, new MessageHandler(OnDeletePlayerProgress));
        
        Subscribe(GameMessageConfig.FB_LOGIN_CHECK, new MessageHandler(OnFBLoginCheck));
        Subscribe(GameMessageConfig.ARGO_SYNC_ANON_USER, new MessageHandler(OnSyncAnonUser));
        Subscribe(GameMessageConfig.ARGO_SYNC_FB_USER, new MessageHandler(OnSyncFBUser));
        Subscribe(GameMessageConfig.FB_LOGIN, new MessageHandler(OnFBLoginRequest));
        Subscribe(GameMessageConfig.FB_LOGOUT, new MessageHandler(OnFBLogoutRequest));
        Subscribe(GameMessageConfig.FB_NEWSFEED_SHARE, new MessageHandler(OnFBNewsFeedShare));

        Subscribe(GameMessageConfig.ARGO_LOAD_GAME_CONFIG, new MessageHandler(OnLoadGameConfigFromAWS));
        Subscribe(GameMessageConfig.ARGO_LOAD_PLAYER_PROFILE, new MessageHandler(OnLoadPlayerProfileFromAWS));
        // Without a connection at startup, ARGO_SAVE_PLAYER_PROFILE is never subscribed here. A
        // connection gained later doesn't add the subscription.
        if (_isConnectedToInternet)
        {
            Subscribe(GameMessageConfig.ARGO_SAVE_PLAYER_PROFILE, new MessageHandler(OnSavePlayerProfileToAWS));
        }
    }

    protected void AddAppStateEventListeners()
    {
        _pluginContainer.AppPaused += new PluginContainer.AppStatus(OnHailMarySave);
        _pluginContainer.AppLostFocus += new PluginContainer.AppStatus(OnHailMarySave);
        _pluginContainer.AppClosed += new PluginContainer.AppStatus(OnHailMarySave);
    }

    protected void RemoveAppStateEventListeners()
    {
        _pluginContainer.AppPaused -= new PluginContainer.AppStatus(OnHailMarySave);
        _pluginContainer.AppLostFocus -= new PluginContainer.AppStatus(OnHailMarySave);
        _pluginContainer.AppClosed -= new PluginContainer.AppStatus(OnHailMarySave);
    }

    protected void OnHailMarySave(string evType)
    {
    }

    protected void OnLoadConfig(System.Object data)
    {
        // Both the game config and the player profile come from the config loader before any field
        // below is read or set.
        _appConfig.SetData(_resourcesConfigLoader.GetGameConfig(), _resourcesConfigLoader.GetPlayerProfile());

        // A placeholder ID, or a profile never saved to the cloud and with no unlocked levels and
        // no install stamp, counts as a fresh install and gets a new ID and install stamp.
        if (_appConfig.playerProfile.playerID == "TestUser" || (_appConfig.playerProfile.firstSuccessfulSaveTS == 0 && _appConfig.playerProfile.unlockedLevelIndexes.Count == 0 && _appConfig.playerProfile.userData.initialInstallTimestamp == 0))
        {
            // A fresh install or a placeholder ID gets a new random GUID. Install timestamp, time
            // string and version are set only in this branch, so later loads keep them as stored.
            _appConfig.playerProfile.playerID = Guid.NewGuid().ToString();

            //timestamp in seconds for _appconfig.playerprofile.userdata
            TimeSpan tsSpan = DateTime.UtcNow - new DateTime(1970, 1, 1);
            // The cast truncates fractional seconds.
            _appConfig.playerProfile.userData.initialInstallTimestamp = (int)tsSpan.TotalSeconds;
            _appConfig.playerProfile.userData.initialInstallTimeString = DateTime.UtcNow.ToString("s");

            _appConfig.playerProfile.userData.initialInstallVersion = Application.version;
        }

        // These build and device fields are refreshed on every load, unlike the install fields
        // above.
        _appConfig.playerProfile.userData.currentBuildVersion = Application.version;
        _appConfig.playerProfile.userData.adID = AdvertismentIDWrapper.AdvertismentID();
        _appConfig.playerProfile.userData.language = Application.systemLanguage.ToString();
        _appConfig.playerProfile.userData.deviceID = SystemInfo.deviceUniqueIdentifier;
        _appConfig.playerProfile.userData.deviceModel = SystemInfo.deviceModel;
        _appConfig.playerProfile.userData.deviceOS = SystemInfo.operatingSystem;

        // Both files are written back, so the new ID and refreshed fields are persisted before
        // CONFIG_LOADED is sent.
        _resourcesConfigLoader.SaveJSON("gameConfig.json", _appConfig.GetGameConfigString());
        _resourcesConfigLoader.SaveJSON("playerProfile.json", _appConfig.GetPlayerProfileString());

        SendMessage(GameMessageConfig.CONFIG_LOADED, null);
    }

    protected void OnLoadGameConfigFromAWS(System.Object data)
    {
        // The handler is subscribed before the load starts, so a response raised during
        // LoadGameConfig is still caught.
        _argo.GameConfLoader.OnGameConfigResponse += new GameConfigLoader.GameConfigAction(HandleGameConfigResponse);
        _argo.GameConfLoader.LoadGameConfig();
    }

    private void HandleGameConfigResponse(bool success)
    {
        _argo.GameConfLoader.OnGameConfigResponse -= new GameConfigLoader.GameConfigAction(HandleGameConfigResponse);

        if (success && _argo.GameConfLoader.GameConfig != null)
        {
            // On success, the cloud config is cached to gameConfig.json and replaces the in-memory
            // config while the current profile is kept. On failure, nothing local changes.
            string raw = JsonUtility.ToJson(_argo.GameConfLoader.GameConfig);
            _resourcesConfigLoader.SaveJSON("gameConfig.json", raw);

            _appConfig.SetData(_argo.GameConfLoader.GameConfig, _appConfig.playerProfile);
            SendMessage(GameMessageConfig.ARGO_LOAD_GAME_CONFIG_COMPLETE, null);
        }
        else
        {
            SendMessage(GameMessageConfig.ARGO_LOAD_GAME_CONFIG_FAILED, null);
        }
    }

    protected void OnLoadPlayerProfileFromAWS(System.Object data)
    {
        _argo.PlayerProfLoader.OnProfileLoadResponse += new PlayerProfileLoader.PlayerProfileStatus(HandleProfileLoadResponse);
        _argo.PlayerProfLoader.LoadProfile();
    }

    private void HandleProfileLoadResponse(bool success)
    {
        _argo.PlayerProfLoader.OnProfileLoadResponse -= new PlayerProfileLoader.PlayerProfileStatus(HandleProfileLoadResponse);

        if (success)
        {
            // Unlike the config path there is no null check, so a success with a null profile
            // throws here. The loaded copy keeps the Facebook data of this device's login.
            _argo.PlayerProfLoader.PlayerProfile.facebook = _appConfig.playerProfile.facebook;
            _argo.PlayerProfLoader.PlayerProfile.facebook_email = _appConfig.playerProfile.facebook_email;
            string raw = JsonUtility.ToJson(_argo.PlayerProfLoader.PlayerProfile);
            // The merged profile overwrites playerProfile.json before AppConfig switches to it,
            // and the current game config is kept.
            _resourcesConfigLoader.SaveJSON("playerProfile.json", raw);

            _appConfig.SetData(_appConfig.gameConfig, _argo.PlayerProfLoader.PlayerProfile);
            SendMessage(GameMessageConfig.ARGO_LOAD_PLAYER_PROFILE_COMPLETE, null);
        }
        else
        {
            SendMessage(GameMessageConfig.ARGO_LOAD_PLAYER_PROFILE_FAILED, null);
        }
    }

    protected void OnLoadAssets(System.Object data)
    {
        // All four managers are filled synchronously, so by the time ASSET_LOAD_COMPLETE is sent
        // every dictionary has been set.
        _spriteManager.SetDictionaryData(_resourcesSpriteLoader.GetAllSprites());
        _packManager.SetDictionaryData(_resourcesPackLoader.GetPacks());
        _textManager.SetDictionaryData(_resourcesTextLoader.GetAppText());
        _audioManager.SetDictionaryData(_resourcesAudioLoader.GetAudioClips());
        SendMessage(GameMessageConfig.ASSET_LOAD_COMPLETE, null);
    }

    protected void OnSavePlayerProfile(System.Object data)
    {
        Debug.Log("SAVING PLAYER PROFILE");
        // This writes only to local storage. The cloud copy is saved through
        // ARGO_SAVE_PLAYER_PROFILE.
        _resourcesConfigLoader.SaveJSON("playerProfile.json", _appConfig.GetPlayerProfileString());
    }

    protected void OnDeletePlayerProgress(System.Object data)
    {
        //reset values on existing player profile, preserving data dependent on installation
        Debug.Log("DELETING PROGRESS");
        // Progress lists are replaced with new empty lists. The player ID, Facebook data and
        // userData stay as they are.
        _appConfig.playerProfile.packCompletion = new System.Collections.Generic.List<PackCompletionJSON>();
        _appConfig.playerProfile.inProgress = new System.Collections.Generic.List<InProgressJSON>();
        _appConfig.playerProfile.overallCompleteCount = 0;
        _appConfig.playerProfile.hasSeenTutorial = false;
        _appConfig.playerProfile.unlockedLevelIndexes = new System.Collections.Generic.List<int>();

        // The install stamp is kept, so the next OnLoadConfig keeps the player ID.
        _appConfig.playerProfile.firstSuccessfulSaveTS = 0;
        _appConfig.playerProfile.lastAdViewTS = 0;
        _appConfig.playerProfile.NBInitialOfferTS = 0;
        _appConfig.playerProfile.mostRecentSaveTS = 0;
        // Because the stamp was just set to 0, the time string becomes the epoch itself in the "s"
        // pattern.
        double mostRecentSave = (double)_appConfig.playerProfile.mostRecentSaveTS;
        _appConfig.playerProfile.mostRecentSaveTString = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(mostRecentSave).ToString("s");

        _appConfig.playerProfile.overallCompletedStickers = 0;

        // Only the local file is rewritten. No message is sent and the cloud copy is not touched
        // here.
        _resourcesConfigLoader.SaveJSON("playerProfile.json", _appConfig.GetPlayerProfileString());
    }
    
    protected void OnSavePlayerProfileToAWS(System.Object data)
    {
        Debug.Log("SAVING PLAYER PROFILE TO AWS");

        _argo.PlayerProfLoader.OnProfileSaveResponse += new PlayerProfileLoader.PlayerProfileStatus(HandleProfileSaveResponse);
        _argo.PlayerProfLoader.SaveProfile(_appConfig.playerProfile);
    }

    private void HandleProfileSaveResponse(bool success)
    {
        _argo.PlayerProfLoader.OnProfileSaveResponse -= new PlayerProfileLoader.PlayerProfileStatus(HandleProfileSaveResponse);

        if (success)
        {
            // The first-save stamp is set only while it is 0. Example: a first save at 1000 sets
            // both stamps to 1000, and a later save at 2000 leaves it at 1000 and sets
            // mostRecentSaveTS to 2000. Once it is nonzero, OnLoadConfig no longer treats the
            // profile as a fresh install.
            if (_appConfig.playerProfile.firstSuccessfulSaveTS == 0)
            {
                _appConfig.playerProfile.firstSuccessfulSaveTS = _argo.PlayerProfLoader.LastProfileSaveTS;
            }

            _appConfig.playerProfile.mostRecentSaveTS = _argo.PlayerProfLoader.LastProfileSaveTS;
            double mostRecentSave = (double)_appConfig.playerProfile.mostRecentSaveTS;
            // The stamp is read as seconds after the Unix epoch to build the readable string.
            _appConfig.playerProfile.mostRecentSaveTString = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(mostRecentSave).ToString("s");

            // Saved locally so the new stamps survive a restart even if no other save follows.
            _resourcesConfigLoader.SaveJSON("playerProfile.json", _appConfig.GetPlayerProfileString());

            SendMessage(GameMessageConfig.ARGO_SAVE_PLAYER_PROFILE_COMPLETE, null);
        }
        else
        {
            SendMessage(GameMessageConfig.ARGO_SAVE_PLAYER_PROFILE_FAILED, null);
        }
    }

    protected void OnFBLoginCheck(System.Object data)
    {
        // Reports only the Facebook object's current state; no login is started here.
        if (_fbObj.FBUserIsLoggedIn)
        {
            SendMessage(GameMessageConfig.FB_LOGIN_CHECK_TRUE, null);
        }
        else
        {
            SendMessage(GameMessageConfig.FB_LOGIN_CHECK_FALSE, null);
        }
    }

    protected void OnFBLoginRequest(System.Object data)
    {
        //avoid trying to login on a FB session still active
        if (!_fbObj.FBUserIsLoggedIn)
        {
            // Login listeners are added only when a login actually starts. Whichever result
            // handler runs removes them.
            AddFBLoginListeners();
            _pluginContainer.fbObj.LoginReadPerms();
        }
        
        // FB_LOGIN_REQUESTED and the analytics event go out even when an active session caused the
        // login to be skipped.
        SendMessage(GameMessageConfig.FB_LOGIN_REQUESTED, null);
        SendMessage(GameMessageConfig.ANALYTICS_GAMEPLAY_EVENT, new Anal.EventData("title_screen", "facebook_login", "login", string.Empty));
    }

    protected void OnFBLogoutRequest(System.Object data)
    {
        _fbObj.LogoutFB();
        _argo.Logout();
        // Facebook fields are cleared in memory. The SAVE_PLAYER_PROFILE sent below is handled by
        // OnSavePlayerProfile in this class, which writes the cleared profile to
        // playerProfile.json.
        _appConfig.playerProfile.facebook = new FacebookJSON();
        _appConfig.playerProfile.facebook_email = string.Empty;
        // Carries Argo's authentication state, read after its logout, as a bool.
        SendMessage(GameMessageConfig.ARGO_USER_READY, _argo.IsAuthenticatedWithArgo);
        SendMessage(GameMessageConfig.SAVE_PLAYER_PROFILE, null);
        SendMessage(GameMessageConfig.ANALYTICS_GAMEPLAY_EVENT, new Anal.EventData("title_screen", "facebook_logout", "logout", string.Empty));
    }

    protected void OnFBNewsFeedShare(System.Object data)
    {
        _fbObj.ShareNewsFeed();
        // The payload must be a string or null and is passed to the share log.
        FirebaseManager.LogShare("facebook", "newsfeed", (string)data);
    }

    protected void OnSyncFBUser(System.Object data)
    {
        // Without an active Facebook session, this does nothing and sends no message.
        if (_fbObj.FBUserIsLoggedIn)
        {
            AddAuthSyncListeners();
            // Sync listeners are attached before the login call, so the sync result is not missed.
            _argo.FBLogin(_fbObj.FBAuthToken);
        }
    }

    protected void OnSyncAnonUser(System.Object data)
    {
        // Listeners are added per request and removed on success; adding removes any left by an
        // earlier failure or conflict first.
        AddAuthSyncListeners();
        _argo.AuthSave();
    }

    private void AddFBLoginListeners()
    {
        _pluginContainer.fbObj.OnLoginFailed += new FacebookObject.FaceBookAuth(HandleFBLoginFailureResponse);
        _pluginContainer.fbObj.OnLoginSuccess += new FacebookObject.FaceBookAuth(HandleFBLoginSuccessResponse);
    }

    private void RemoveFBLoginListeners()
    {
        _pluginContainer.fbObj.OnLoginFailed -= new FacebookObject.FaceBookAuth(HandleFBLoginFailureResponse);
        _pluginContainer.fbObj.OnLoginSuccess -= new FacebookObject.FaceBookAuth(HandleFBLoginSuccessResponse);
    }

    private void HandleFBLoginSuccessResponse()
    {
        Debug.Log("LOAD CONTROLLER -  FB LOGIN SUCCESS");
        RemoveFBLoginListeners();
        // The Facebook user ID is stored in facebook_email until the Graph API reply replaces it
        // with the email in OnFBUserDataResponse.
        _appConfig.playerProfile.facebook_email = _fbObj.FBUserID;
        SendMessage(GameMessageConfig.ANALYTICS_GAMEPLAY_EVENT, new Anal.EventData("title_screen", "facebook_login_success", "login", string.Empty));
        FirebaseManager.LogUserLogin("facebook", "title_screen");
        
        // This class handles ARGO_SYNC_FB_USER itself, so the message starts the Argo sync with
        // the Facebook token through OnSyncFBUser.
        SendMessage(GameMessageConfig.ARGO_SYNC_FB_USER, null);

        Debug.Log("LOAD CONTROLLER - FB REQUESTING USER DATA");
        // Subscribed before the request, so a reply raised during RequestUserData is caught.
        _pluginContainer.fbObj.OnGraphAPIResult += new FacebookObject.FaceBookAuth(OnFBUserDataResponse);
        _pluginContainer.fbObj.RequestUserData();
    }
   
    private void HandleFBLoginFailureResponse()
    {
        Debug.Log("LOAD CONTROLLER -  FB LOGIN FAILED");
        RemoveFBLoginListeners();
        // After a failed Facebook login, Argo's auth is reset and ARGO_SYNC_ANON_USER falls back
        // to an anonymous sync through OnSyncAnonUser.
        _argo.AuthReset();
        SendMessage(GameMessageConfig.FB_LOGIN_FAIL, null);
        SendMessage(GameMessageConfig.ANALYTICS_GAMEPLAY_EVENT, new Anal.EventData("title_screen", "facebook_login_failed", "login", string.Empty));
        SendMessage(GameMessageConfig.ARGO_SYNC_ANON_USER, null);
    }

    private void OnFBUserDataResponse()
    {
        // userData is read before unsubscribing. If it is null, the profile keeps the Facebook
        // user ID set at login.
        FacebookJSON userData = _pluginContainer.fbObj.userData;
        _pluginContainer.fbObj.OnGraphAPIResult -= new FacebookObject.FaceBookAuth(OnFBUserDataResponse);

        if (userData != null)
        {
            Debug.Log("LOAD CONTROLLER - VALID USER DATA RECEIVED");
            _appConfig.playerProfile.facebook = userData;
            _appConfig.playerProfile.facebook_email = userData.email;
        }
    }

    private void AddAuthSyncListeners()
    {
        RemoveAuthSyncListeners();
        _pluginContainer.argo.AuthSyncConflict += new Argo.AuthStatus(HandleSyncConflict);
        _pluginContainer.argo.AuthSyncSuccess += new Argo.AuthStatus(HandleSyncSuccess);
        _pluginContainer.argo.AuthSyncFailed += new Argo.AuthStatus(HandleSyncFailed);
    }

    private void RemoveAuthSyncListeners()
    {
        _pluginContainer.argo.AuthSyncConflict -= new Argo.AuthStatus(HandleSyncConflict);
        _pluginContainer.argo.AuthSyncSuccess -= new Argo.AuthStatus(HandleSyncSuccess);
        _pluginContainer.argo.AuthSyncFailed -= new Argo.AuthStatus(HandleSyncFailed);
    }

    private void HandleSyncConflict()
    {
        Debug.Log("LOAD CONTROLLER -  SYNC CONFLICT");
        // A conflict resets Argo's auth but leaves the sync listeners attached and sends no
        // message.
        _argo.AuthReset();
    }

    private void HandleSyncSuccess()
    {
        Debug.Log("LOAD CONTROLLER -  SYNC SUCCESS");
        // Only success removes the sync listeners. ARGO_USER_READY carries Argo's authentication
        // state as a bool.
        RemoveAuthSyncListeners();
        SendMessage(GameMessageConfig.ARGO_USER_READY, _argo.IsAuthenticatedWithArgo);
    }

    private void HandleSyncFailed()
    {
        Debug.Log("LOAD CONTROLLER -  SYNC FAILED");
        // ARGO_SYNC_FAILED is sent before the reset. The listeners stay attached until the next
        // AddAuthSyncListeners call removes them.
        SendMessage(GameMessageConfig.ARGO_SYNC_FAILED, null);
        _argo.AuthReset();
    }
}
