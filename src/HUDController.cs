/*
 * Drives the top bar HUD view from messages. CREATE_MAIN_VIEWS builds the views once, and
 * APP_LOAD_COMPLETE hooks the top bar's button and sound events. Later messages update the hints,
 * level text, category progress, back button and offer tag. Button presses go back out as messages
 * that carry the analytics context of the latest screen change. Almost every handler looks up
 * "TopBar" in _viewDictionary, so CREATE_MAIN_VIEWS must be handled before any of them.
 * APP_LOAD_COMPLETE should arrive only once, because each call attaches the listeners again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HUDController : AbstractViewController
{
    protected TextManager _textManager;
    protected AppConfig _appConfig;

    /// <summary>
    /// Null until the first ANALYTICS_LOG_SCREEN for a level select or game screen arrives. A
    /// settings or shop press before then sends a null context.
    /// </summary>
    private string _currentAnalyticsContext;
    private GameStartData _gameStartData;
    private string _currentStickerName;
    /// <summary>
    /// Checked before any top bar press is dispatched. While it is false, presses are dropped.
    /// </summary>
    protected bool _isEnabled = true;

    public HUDController(MessageManager messageManager, TextManager textManager, GameObject canvasParent, string viewsPath, AppConfig appConfig) : base(messageManager, canvasParent, viewsPath)
    {
        _textManager = textManager;
        _appConfig = appConfig;

        AddMessageSubscriptions();
    }

    protected override void AddViewListeners()
    {
        TopBarHUDView view = _viewDictionary["TopBar"] as TopBarHUDView;
        view.ButtonPressed += new AbstractView.ButtonAction(OnTopBarButtonPressed);
        view.OnSoundEmission += new AbstractView.SoundAction(OnSoundEmission);
    }

    protected void AddMessageSubscriptions()
    {
        Subscribe(GameMessageConfig.CREATE_MAIN_VIEWS, new MessageHandler(OnCreateViews));
        Subscribe(GameMessageConfig.APP_LOAD_COMPLETE, new MessageHandler(OnAppLoadComplete));
        Subscribe(GameMessageConfig.TOGGLE_TOP_BAR, new MessageHandler(OnToggleTopBar));
        Subscribe(GameMessageConfig.TOGGLE_BACK_BUTTON, new MessageHandler(OnToggleBackButton));
        Subscribe(GameMessageConfig.RESET_CATEGORY_PROGRESS, new MessageHandler(OnResetCategoryProgress));
        Subscribe(GameMessageConfig.UPDATE_CATEGORY_PROGRESS, new MessageHandler(OnUpdateCategoryProgress));
        Subscribe(GameMessageConfig.UPDATE_LEVEL_INDEX, new MessageHandler(OnUpdateLevelIndex));
        Subscribe(GameMessageConfig.UPDATE_HINTS, new MessageHandler(OnUpdateHintBalance));
        Subscribe(GameMessageConfig.ENABLE_TOP_BAR, new MessageHandler(OnEnableTopBar));
        Subscribe(GameMessageConfig.SHOW_NB_OFFER_IN_HUD, new MessageHandler(OnNBOfferAvailable));
        Subscribe(GameMessageConfig.ANALYTICS_LOG_SCREEN, new MessageHandler(OnScreenChange));
    }

   

    protected void ShowView(String viewKey, bool show)
    {
        IView view = _viewDictionary[viewKey];

        if (show)
        {
            view.Show();
        }
        else
        {
            view.Hide();
        }
    }

    protected void OnCreateViews(System.Object data)
    {
        // This guard stops repeated CREATE_MAIN_VIEWS messages from building a second set of
        // views. In that case MAIN_VIEWS_CREATED is not sent again either.
        if (_viewDictionary.Count > 0) return;
        CreateReferenceDictionary();

        String[] views = { "TopBar" }; //add other view names here as necessary
        CreateViews(views, true);

        SendMessage(GameMessageConfig.MAIN_VIEWS_CREATED, null);
    }

    protected void OnAppLoadComplete(System.Object data)
    {
        AddViewListeners();
    }

    protected void OnToggleTopBar(System.Object data)
    {
        bool show = (bool)data;

        TopBarHUDView view = _viewDictionary["TopBar"] as TopBarHUDView;

        ShowView("TopBar", show);

        // On show, the hint text is read again from the player profile balance, so it matches the
        // profile even without an UPDATE_HINTS message. Hiding leaves the text unchanged.
        if(show) {
            view.UpdateHintsText(_appConfig.playerProfile.balance.ToString()); 
        }
    }

    protected void OnToggleBackButton(System.Object data)
    {
        bool show = (bool)data;
        (_viewDictionary["TopBar"] as TopBarHUDView).ToggleBackButton(show);
    }

    protected void OnUpdateLevelIndex(System.Object data)
    {
        string levelTag = (string)data;
        (_viewDictionary["TopBar"] as TopBarHUDView).UpdateLevelText(levelTag);
    }

    protected void OnUpdateHintBalance(System.Object data)
    {
        // The payload must be a boxed int. A boxed long or float throws InvalidCastException on
        // unboxing.
        int amount = (int)data;
        (_viewDictionary["TopBar"] as TopBarHUDView).UpdateHintsText(amount.ToString());
    }

    protected void OnResetCategoryProgress(System.Object data)
    {
        (_viewDictionary["TopBar"] as TopBarHUDView).ResetCategoryProgress();
    }

    protected void OnUpdateCategoryProgress(System.Object data)
    {
        // The same unboxing rule applies: the increment must be sent as a float, not as a double
        // or an int.
        float increment = (float)data;
        (_viewDictionary["TopBar"] as TopBarHUDView).UpdateCategoryProgress(increment);
    }

    protected void OnEnableTopBar(System.Object data)
    {
        bool enabled = (bool)data;
        (_viewDictionary["TopBar"] as TopBarHUDView).SetBackButtonVisible(enabled);
    }

    protected void OnNBOfferAvailable(System.Object data)
    {
        (_viewDictionary["TopBar"] as TopBarHUDView).ToggleOfferTag();
    }

    protected void OnScreenChange(System.Object data)
    {
        Anal.ScreenData screenData = (Anal.ScreenData)data;

        // Only these two screen names change the context, and any other screen leaves the previous
        // value in place. For example, GameScreen with hasSeenTutorial false gives
        // "gameplay_tutorial".
        if(screenData.currentScreenName == "LevelSelectScreen")
        {
            _currentAnalyticsContext = "category";
        }
        else if(screenData.currentScreenName == "GameScreen")
        {
            _currentAnalyticsContext = "gameplay";

            if(!_appConfig.playerProfile.hasSeenTutorial)
            {
                _currentAnalyticsContext += "_tutorial";
            }
        }
    }

    protected void OnTopBarButtonPressed(String id)
    {
        if (_isEnabled)
        {
            switch (id)
            {
                case "settings":
                    SendMessage(GameMessageConfig.ANALYTICS_GAMEPLAY_EVENT, new Anal.EventData(_currentAnalyticsContext, "settings",  string.Empty, string.Empty));
                    SendMessage(GameMessageConfig.SETTINGS_BUTTON_PRESSED, null);
                    break;
                case "back":
                    // The payload false goes with BACK_BUTTON_PRESSED. Unknown ids fall through to
                    // default and are ignored.
                    SendMessage(GameMessageConfig.BACK_BUTTON_PRESSED, false);
                    break;
                case "shop":
                    // The shop receives the current analytics context as its payload instead of a
                    // separate analytics event.
                    SendMessage(GameMessageConfig.SHOW_SHOP, _currentAnalyticsContext);
                    break;
                default:
                    break;
            }
        }
    }

    protected void OnSoundEmission(String clipName)
    {
         SendMessage(GameMessageConfig.PLAY_SOUND, clipName);
    }
}
