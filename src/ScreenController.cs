using UnityEngine;

/// <summary>
/// Builds and switches the full-screen views: the loading view first, then the main screens.
/// lastScreen names the screen that back returns to; it stays empty on the first screen.
/// </summary>
public class ScreenController : AbstractViewController
{
    public string lastScreen = string.Empty;

    protected const string LOADING_SCREEN = "LoadingScreen";
    protected const string TITLE_SCREEN = "TitleScreen";
    protected static readonly string[] MAIN_SCREENS = { TITLE_SCREEN };

    /// <summary>
    /// The loading bar moves once for the config, once for the assets and once for each of the
    /// four view controllers that build the main views.
    /// </summary>
    protected const float LOAD_STEPS = 6f;

    protected AppConfig _appConfig;
    protected PackManager _packManager;
    protected SpriteManager _spriteManager;
    protected TextManager _textManager;

    protected string _currentScreen = string.Empty;
    protected int _loadStepsDone;
    protected bool _mainViewsCreated;

    public ScreenController(MessageManager messageManager, AppConfig appConfig, PackManager packManager, SpriteManager spriteManager,
                            TextManager textManager, GameObject canvasParent, string viewsPath) : base(messageManager, canvasParent, viewsPath)
    {
        _appConfig = appConfig;
        _packManager = packManager;
        _spriteManager = spriteManager;
        _textManager = textManager;

        AddMessageSubscriptions();
    }

    protected void AddMessageSubscriptions()
    {
        Subscribe(GameMessageConfig.CREATE_INITIAL_VIEWS, OnCreateInitialViews);
        Subscribe(GameMessageConfig.CONFIG_LOADED, OnLoadStep);
        Subscribe(GameMessageConfig.ASSET_LOAD_COMPLETE, OnLoadStep);
        Subscribe(GameMessageConfig.MAIN_VIEWS_CREATED, OnLoadStep);
        Subscribe(GameMessageConfig.CREATE_MAIN_VIEWS, OnCreateMainViews);
        Subscribe(GameMessageConfig.MENU_ENTER, OnMenuEnter);
    }

    protected override void AddViewListeners()
    {
        foreach (IView view in _viewDictionary.Values)
        {
            (view as AbstractView).OnSoundEmission += OnSoundEmission;
        }

        (_viewDictionary[TITLE_SCREEN] as TitleScreenView).ChildButtonPressed += OnTitleButtonPressed;
    }

    #region Load

    protected void OnCreateInitialViews(object data)
    {
        CreateReferenceDictionary();
        CreateViews(new string[] { LOADING_SCREEN }, false);
        SendMessage(GameMessageConfig.INITIAL_VIEWS_CREATED, null);
    }

    protected void OnLoadStep(object data)
    {
        _loadStepsDone++;
        (_viewDictionary[LOADING_SCREEN] as LoadingView).UpdateLoadingBar(_loadStepsDone / LOAD_STEPS);
    }

    /// <summary>
    /// The main screens are built once; a later request, after a login reloads the profile, only
    /// finds them built.
    /// </summary>
    protected void OnCreateMainViews(object data)
    {
        if (_mainViewsCreated)
        {
            return;
        }

        _mainViewsCreated = true;
        CreateViews(MAIN_SCREENS);
        AddViewListeners();
        SendMessage(GameMessageConfig.MAIN_VIEWS_CREATED, null);
    }

    /// <summary>
    /// The data is true when the player is signed in with Facebook.
    /// </summary>
    protected void OnMenuEnter(object data)
    {
        Hide(LOADING_SCREEN);
        (_viewDictionary[TITLE_SCREEN] as TitleScreenView).SetFacebookLoginStatus((bool)data);
        ShowScreen(TITLE_SCREEN);
        FirebaseManager.LogLoadingScreenComplete();
    }

    #endregion Load

    #region Screens

    /// <summary>
    /// Swaps the current screen for another and tells the HUD, analytics and audio.
    /// </summary>
    protected void ShowScreen(string screenName)
    {
        if (_currentScreen != string.Empty)
        {
            Hide(_currentScreen);
        }

        lastScreen = screenName == TITLE_SCREEN ? string.Empty : _currentScreen;
        _currentScreen = screenName;
        Show(screenName);

        SendMessage(GameMessageConfig.ANALYTICS_LOG_SCREEN, new Anal.ScreenData() { currentScreenName = screenName });
        SendMessage(GameMessageConfig.TOGGLE_TOP_BAR, true);
        SendMessage(GameMessageConfig.PLAY_MUSIC, "Music_Title");
    }

    protected void OnTitleButtonPressed(string buttonName)
    {
        switch (buttonName)
        {
            case "facebook":
                SendMessage(GameMessageConfig.FB_LOGIN, null);
                break;
            default:
                break;
        }
    }

    protected void OnSoundEmission(string clipName)
    {
        SendMessage(GameMessageConfig.PLAY_SOUND, clipName);
    }

    #endregion Screens
}
