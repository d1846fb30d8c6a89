/*
 * Does nothing until CREATE_MAIN_VIEWS. It then builds the six windows once, wires their events,
 * subscribes to the rest of its messages and adds the debug controls, and finally reports
 * MAIN_VIEWS_CREATED. From then on it works only from messages. It follows the current screen
 * through analytics screen logs, opens the settings, shop, hints reward, rate-us, popup and
 * sticker close-up windows, and turns their buttons into messages such as purchase requests, ad
 * requests and currency grants. A rewarded ad takes two steps: ShowRewardedAd records the
 * placement, and the later ADS_REWARD_USER pays out according to that placement. Time stamps are
 * whole Unix seconds from Now.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds and shows the popup windows and fills the debug console. A window opened over the game
/// screen pauses the game and filters the music until the last open window closes.
/// </summary>
public class WindowController : AbstractViewController
{
    protected const string SETTINGS = "SettingsMenu";
    protected const string SHOP = "Shop";
    protected const string HINTS_REWARD = "HintsReward";
    protected const string RATE_US = "RateUs";
    protected const string POPUP = "Popup";
    protected const string STICKER_CLOSEUP = "StickerCloseup";
    /// <summary>
    /// These names are also the keys into _viewDictionary; CreateViews builds one view for each of
    /// them.
    /// </summary>
    protected static readonly string[] WINDOWS = { SETTINGS, SHOP, HINTS_REWARD, RATE_US, POPUP, STICKER_CLOSEUP };

    /// <summary>
    /// Has to match the name ScreenController logs through ANALYTICS_LOG_SCREEN, because Open
    /// pauses only when the current screen equals it.
    /// </summary>
    protected const string GAME_SCREEN = "GameScreen";
    /// <summary>
    /// The placement string is sent with the ad request and the show request and comes back in
    /// AD_AVAILABLE, where it picks the window that gets the result.
    /// </summary>
    protected const string SHOP_AD = "shop_rewarded";
    protected const string HINTS_REWARD_AD = "hints_reward_rewarded";
    /// <summary>
    /// Turns the elapsed seconds of the starter offer into whole days by integer division.
    /// </summary>
    protected const int SECONDS_PER_DAY = 86400;
    /// <summary>
    /// The number of hints the console's addHints button grants.
    /// </summary>
    protected const int CONSOLE_HINTS = 10;

    /// <summary>
    /// The settings buttons that only send a message.
    /// </summary>
    protected static readonly Dictionary<string, string> SETTINGS_MESSAGES = new Dictionary<string, string>
    {
        { "facebookLogin", GameMessageConfig.FB_LOGIN },
        { "facebookLogout", GameMessageConfig.FB_LOGOUT },
        { "achievements", GameMessageConfig.SHOW_ACHIEVEMENTS },
        { "restore", GameMessageConfig.IAP_RESTORE_PRODUCTS },
        { "rate", GameMessageConfig.NATIVE_VIEW_RATE_APP },
        { "email", GameMessageConfig.NATIVE_VIEW_EMAIL_SUPPORT },
        { "twitter", GameMessageConfig.NATIVE_VIEW_TWITTER_SHARE },
        { "facebookPage", GameMessageConfig.NATIVE_VIEW_FB_SHARE }
    };

    protected PackManager _packManager;
    protected SpriteManager _spriteManager;
    protected AppConfig _appConfig;
    /// <summary>
    /// The scene object whose DebugMenu FillConsole fills.
    /// </summary>
    protected GameObject _console;
    /// <summary>
    /// Read only for the Facebook login state in RefreshSettings.
    /// </summary>
    protected PluginContainer _pluginContainer;
    protected bool _viewsCreated;

    /// <summary>
    /// Copied from each ANALYTICS_LOG_SCREEN. It stays empty until the first screen is logged, so a
    /// window opened before then never pauses.
    /// </summary>
    protected string _currentScreen = string.Empty;
    /// <summary>
    /// True between this controller's GAME_PAUSE and its GAME_RESUME. It keeps the pause and
    /// music-filter messages paired, one of each per pause.
    /// </summary>
    protected bool _paused;
    /// <summary>
    /// The last list the store sent, possibly null; shop slot ids index into it.
    /// </summary>
    protected ProdInfo[] _products;
    /// <summary>
    /// The placement of the rewarded ad being shown, which ADS_REWARD_USER pays out for.
    /// </summary>
    protected string _adPlacement;

    public WindowController(MessageManager messageManager, PackManager packManager, SpriteManager spriteManager, GameObject canvasParent,
                            string viewsPath, AppConfig appConfig, GameObject console, PluginContainer pluginContainer) : base(messageManager, canvasParent, viewsPath)
    {
        _packManager = packManager;
        _spriteManager = spriteManager;
        _appConfig = appConfig;
        _console = console;
        _pluginContainer = pluginContainer;

        // Every other subscription waits for OnCreateViews.
        Subscribe(GameMessageConfig.CREATE_MAIN_VIEWS, OnCreateViews);
    }

    /// <summary>
    /// Subscribed once the windows exist, since some of these messages also come during the load.
    /// </summary>
    protected void AddMessageSubscriptions()
    {
        // The screen name is taken from the analytics log, which ScreenController sends on every
        // screen change.
        Subscribe(GameMessageConfig.ANALYTICS_LOG_SCREEN, OnScreenChange);
        Subscribe(GameMessageConfig.SETTINGS_BUTTON_PRESSED, OnShowSettings);
        // Both a user change and a game services sign-in can change the settings' login buttons,
        // so either one redraws them.
        Subscribe(GameMessageConfig.ARGO_USER_READY, RefreshSettings);
        Subscribe(GameMessageConfig.GAME_SERVICES_READY, RefreshSettings);
        Subscribe(GameMessageConfig.SHOW_SHOP, OnShowShop);
        Subscribe(GameMessageConfig.IAP_PRODINFO_RESPONSE, OnProductInfo);
        // These fixed texts all go into the one shared popup. A second message replaces the text
        // of the first if that popup is still open.
        Subscribe(GameMessageConfig.IAP_PURCHASE_FAILURE, data => ShowPopup("PURCHASE FAILED", "The purchase did not go through."));
        Subscribe(GameMessageConfig.IAP_PURCHASE_SUCCESS, data => ShowPopup("THANK YOU!", "Your hints have been added."));
        Subscribe(GameMessageConfig.AD_AVAILABLE, OnAdAvailable);
        Subscribe(GameMessageConfig.ADS_REWARD_USER, OnRewardUser);
        Subscribe(GameMessageConfig.ENABLE_NB_OFFER, OnEnableNBOffer);
        Subscribe(GameMessageConfig.GAME_END, OnGameEnd);
        Subscribe(GameMessageConfig.SHOW_RATE_US, data => Open(RATE_US));
        Subscribe(GameMessageConfig.FB_LOGIN_FAIL, data => ShowPopup("FACEBOOK", "Facebook login failed. Please try again."));
        Subscribe(GameMessageConfig.ARGO_SYNC_FAILED, data => ShowPopup("SYNC FAILED", "Your progress could not be synced."));
        // SHOW_POPUP carries a GameSummary and opens the sticker close-up, not the simple popup.
        Subscribe(GameMessageConfig.SHOW_POPUP, OnShowStickerCloseup);
        // Any game start closes the close-up, including one from its own play button. If that was
        // the last open window, this also resumes the game.
        Subscribe(GameMessageConfig.GAME_START, data => Close(STICKER_CLOSEUP));
    }

    protected override void AddViewListeners()
    {
        // Every window's sound request becomes a PLAY_SOUND message.
        foreach (IView view in _viewDictionary.Values)
        {
            (view as AbstractView).OnSoundEmission += OnSoundEmission;
        }

        SettingsMenuView settings = View<SettingsMenuView>(SETTINGS);
        settings.OnButtonPressed += OnSettingsButtonPressed;
        settings.OnSliderChanged += OnSettingsSliderChanged;
        // Dismissing the settings goes through Close like any other window, so the pause can end
        // there.
        settings.PopupDismissed += () => Close(SETTINGS);
        View<ShopView>(SHOP).ButtonPressed += OnShopButtonPressed;
        View<HintsRewardView>(HINTS_REWARD).ButtonPressed += OnHintsRewardButtonPressed;
        View<BinaryChoiceView>(RATE_US).BinaryChoiceMade += OnRateUsChoice;
        // Any button of the simple popup closes it.
        View<SimplePopupView>(POPUP).ButtonPressed += id => Close(POPUP);
        StickerCloseupView closeup = View<StickerCloseupView>(STICKER_CLOSEUP);
        closeup.OnBackButtonPressed += id => Close(STICKER_CLOSEUP);
        closeup.OnPlayCategoryButtonPressed += OnPlayCategory;
    }

    /// <summary>
    /// The windows are built once; a later request finds them built.
    /// </summary>
    protected void OnCreateViews(object data)
    {
        if (_viewsCreated)
        {
            return;
        }

        _viewsCreated = true;
        CreateReferenceDictionary();
        CreateViews(WINDOWS);
        // The shop is initialised before the subscriptions below exist, so no shop message can
        // reach it earlier.
        View<ShopView>(SHOP).InitView();
        AddViewListeners();
        // Subscribing after the views and listeners are in place means no handler can look up a
        // window that is not built yet.
        AddMessageSubscriptions();
        FillConsole();
        // ScreenController also counts this message as a step of its loading bar.
        SendMessage(GameMessageConfig.MAIN_VIEWS_CREATED, null);
    }

    /// <summary>
    /// Throws on an unknown window name, and yields null when the view is not a T.
    /// </summary>
    protected T View<T>(string windowName) where T : class
    {
        return _viewDictionary[windowName] as T;
    }

    #region Opening and closing

    protected void OnScreenChange(object data)
    {
        _currentScreen = ((Anal.ScreenData)data).currentScreenName;
    }

    protected void Open(string windowName)
    {
        // Only the first window opened over the game screen pauses. Windows opened while already
        // paused, or over any other screen, just show.
        if (!_paused && _currentScreen == GAME_SCREEN)
        {
            _paused = true;
            SendMessage(GameMessageConfig.GAME_PAUSE, null);
            SendMessage(GameMessageConfig.TOGGLE_MUSIC_FILTER, true);
        }

        Show(windowName);
    }

    protected void Close(string windowName)
    {
        Hide(windowName);

        // Resumes only once no view in _viewDictionary is active. Example: the shop is opened over
        // the game and a popup over the shop. Closing the popup leaves the shop active, so nothing
        // is sent; closing the shop then resumes and removes the music filter.
        if (_paused && !_viewDictionary.Values.Any(view => view.gameObject.activeSelf))
        {
            _paused = false;
            SendMessage(GameMessageConfig.GAME_RESUME, null);
            SendMessage(GameMessageConfig.TOGGLE_MUSIC_FILTER, false);
        }
    }

    protected void ShowPopup(string title, string message)
    {
        // There is one popup view, so every caller overwrites the same title and message.
        SimplePopupView popup = View<SimplePopupView>(POPUP);
        popup.titleText.text = title;
        popup.messageText.text = message;
        Open(POPUP);
    }

    protected void OnSoundEmission(string clipName)
    {
        SendMessage(GameMessageConfig.PLAY_SOUND, clipName);
    }

    #endregion Opening and closing

    #region Settings

    protected void OnShowSettings(object data)
    {
        SettingsMenuView settings = View<SettingsMenuView>(SETTINGS);
        // The sliders are reset from the saved volumes each time the menu opens, not only when it
        // is built.
        settings.musicSlider.SetValue(_appConfig.playerProfile.musicVolume);
        settings.sfxSlider.SetValue(_appConfig.playerProfile.sfxVolume);
        RefreshSettings(null);
        Open(SETTINGS);
    }

    /// <summary>
    /// Offline there is no Facebook, so neither of its buttons shows.
    /// </summary>
    protected void RefreshSettings(object data)
    {
        SettingsMenuView settings = View<SettingsMenuView>(SETTINGS);

        // The reachability check runs on every refresh, so the Facebook buttons can hide or come
        // back between openings.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            settings.HideFBButton();
        }
        else
        {
            // When online, the button shows login or logout according to the Facebook plugin's
            // state.
            settings.SetFBButtonState(_pluginContainer.fbObj.FBUserIsLoggedIn);
        }

        // The Google Play button follows Social.localUser.authenticated.
        settings.SetGooglePlayLoginButton(Social.localUser.authenticated);
    }

    protected void OnSettingsButtonPressed(string id)
    {
        if (id == "google")
        {
            // The google button logs out when the user is signed in and otherwise sends the login
            // toggle.
            SendMessage(Social.localUser.authenticated ? GameMessageConfig.GAME_SERVICES_LOGOUT : GameMessageConfig.GAME_SERVICES_LOGIN_TOGGLE, null);
        }
        else
        {
            // An id that is not in SETTINGS_MESSAGES throws KeyNotFoundException.
            SendMessage(SETTINGS_MESSAGES[id], null);
        }

        // Redrawn right after the message is sent; a later ARGO_USER_READY or GAME_SERVICES_READY
        // redraws it again.
        RefreshSettings(null);
    }

    protected void OnSettingsSliderChanged(string id, float value)
    {
        // Any slider id other than music is taken as the sound effects volume.
        SendMessage(id == "music" ? GameMessageConfig.UPDATE_MUSIC_VOLUME : GameMessageConfig.UPDATE_SFX_VOLUME, value);
    }

    #endregion Settings

    #region Shop and ads

    /// <summary>
    /// The data is the analytics context of the screen the shop was opened from.
    /// </summary>
    protected void OnShowShop(object data)
    {
        ShopView shop = View<ShopView>(SHOP);
        shop.ShopAnalyticsContext = (string)data;

        int offerStart = _appConfig.playerProfile.NBInitialOfferTS;
        // NBInitialOfferTS stays 0 until OnEnableNBOffer stamps it, and with 0 the offer countdown
        // is left untouched.
        if (offerStart != 0)
        {
            // Days remaining equal the offer length minus whole days elapsed. Example: a length of
            // 3 and a start 100000 seconds ago give 100000 / 86400 = 1, so 2 days remain.
            shop.SetStarterOfferTimeRemaining(_appConfig.gameConfig.balancingSettings.nbOfferDuration - (Now() - offerStart) / SECONDS_PER_DAY);
        }

        // Example: an interval of 600 with the last ad seen 200 seconds ago gives a wait of 400.
        // At zero or below, SecondsUntilNextAd keeps whatever value it had.
        int adWait = _appConfig.gameConfig.adConfig.rewardedAdInterval - (Now() - _appConfig.playerProfile.lastAdViewTS);
        if (adWait > 0)
        {
            shop.SecondsUntilNextAd = adWait;
        }

        // The shop opens before products and an ad are requested, so the replies fill a window
        // that is already shown.
        Open(SHOP);
        SendMessage(GameMessageConfig.IAP_PRODINFO_REQUEST, null);
        SendMessage(GameMessageConfig.ADS_REQUEST_REWARDED_VIDEO, SHOP_AD);
    }

    /// <summary>
    /// Null until the store has started (always offline); the slots then keep their layout.
    /// </summary>
    protected void OnProductInfo(object data)
    {
        // Kept for OnShopButtonPressed, which turns slot ids into product ids.
        _products = (ProdInfo[])data;
        ShopView shop = View<ShopView>(SHOP);
        shop.SetProducts(_products);
        shop.RefreshProductInfo();
    }

    /// <summary>
    /// A slot's id is its index in the products.
    /// </summary>
    protected void OnShopButtonPressed(string id)
    {
        switch (id)
        {
            case "close":
                Close(SHOP);
                break;
            case "ad":
                // The ad button stays off until AD_AVAILABLE arrives again for the shop placement.
                View<ShopView>(SHOP).AdIsAvailable = false;
                ShowRewardedAd(SHOP_AD);
                break;
            default:
                // Any other id is parsed as an index; for example "1" requests the purchase of
                // _products[1].productID.
                SendMessage(GameMessageConfig.IAP_PURCHASE_REQUEST, _products[int.Parse(id)].productID);
                break;
        }
    }

    protected void OnAdAvailable(object data)
    {
        string placement = (string)data;

        // Placements other than these two are ignored.
        if (placement == SHOP_AD)
        {
            View<ShopView>(SHOP).AdIsAvailable = true;
        }
        else if (placement == HINTS_REWARD_AD)
        {
            View<HintsRewardView>(HINTS_REWARD).SetRewardedAdAvailable(true);
        }
    }

    protected void ShowRewardedAd(string placement)
    {
        // Only the latest placement is kept, so the next reward is paid according to the ad shown
        // last.
        _adPlacement = placement;
        _appConfig.playerProfile.userData.startedRewardedCount++;
        SendMessage(GameMessageConfig.ADS_SHOW_REWARDED_VIDEO, placement);
    }

    /// <summary>
    /// The shop's ad pays its fixed reward and starts the wait for the next one; the hints reward's
    /// ad multiplies the pack's reward. Adding the currency saves the profile.
    /// </summary>
    protected void OnRewardUser(object data)
    {
        PlayerProfileJSON profile = _appConfig.playerProfile;
        AdConfigJSON adConfig = _appConfig.gameConfig.adConfig;
        // Completed ads are counted for every placement, while started ones are counted in
        // ShowRewardedAd.
        profile.userData.completedRewardedCount++;

        // Every placement other than the shop's takes the hints-reward branch.
        if (_adPlacement == SHOP_AD)
        {
            // Stamping the view time now means the wait OnShowShop computes next time starts at
            // the full interval, the same value set on the view here.
            profile.lastAdViewTS = Now();
            View<ShopView>(SHOP).SecondsUntilNextAd = adConfig.rewardedAdInterval;
            SendMessage(GameMessageConfig.ADD_CURRENCY, adConfig.adRewardFromShop);
        }
        else
        {
            // Example: a pack reward of 5 and a multiplier of 3 grant 15. Closing the window can
            // then also resume the game.
            SendMessage(GameMessageConfig.ADD_CURRENCY, View<HintsRewardView>(HINTS_REWARD).Reward * adConfig.adRewardMultiplier);
            Close(HINTS_REWARD);
        }
    }

    protected void OnEnableNBOffer(object data)
    {
        // Stamps the start that OnShowShop counts offer days from, and the profile is saved right
        // away.
        _appConfig.playerProfile.NBInitialOfferTS = Now();
        SendMessage(GameMessageConfig.SAVE_PLAYER_PROFILE, null);
        SendMessage(GameMessageConfig.SHOW_NB_OFFER_IN_HUD, null);
    }

    /// <summary>
    /// Seconds since 1970, as the profile's time stamps are kept.
    /// </summary>
    protected static int Now()
    {
        // ToUnixTimeSeconds returns a long; the cast gives the int that the profile's time stamp
        // fields use.
        return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    #endregion Shop and ads

    #region Game windows

    /// <summary>
    /// The data is the pack's completion reward, 0 on a replay.
    /// </summary>
    protected void OnGameEnd(object data)
    {
        // The data is an int; a value of zero or below opens no reward window.
        int reward = (int)data;
        if (reward <= 0)
        {
            return;
        }

        HintsRewardView hintsReward = View<HintsRewardView>(HINTS_REWARD);
        hintsReward.SetHintRewardAmount(reward);
        // The ad button stays off until AD_AVAILABLE answers the request sent below.
        hintsReward.SetRewardedAdAvailable(false);
        Open(HINTS_REWARD);
        SendMessage(GameMessageConfig.ADS_REQUEST_REWARDED_VIDEO, HINTS_REWARD_AD);
    }

    protected void OnHintsRewardButtonPressed(string id)
    {
        HintsRewardView hintsReward = View<HintsRewardView>(HINTS_REWARD);

        // The ad path leaves the window open, and OnRewardUser later pays the multiplied amount
        // and closes it. Any other button grants the plain reward at once.
        if (id == "ad")
        {
            hintsReward.SetRewardedAdAvailable(false);
            ShowRewardedAd(HINTS_REWARD_AD);
        }
        else
        {
            SendMessage(GameMessageConfig.ADD_CURRENCY, hintsReward.Reward);
            Close(HINTS_REWARD);
        }
    }

    protected void OnRateUsChoice(string popupType, bool choice)
    {
        if (choice)
        {
            SendMessage(GameMessageConfig.NATIVE_VIEW_RATE_APP, null);
        }

        // Both answers are logged with the current screen name, and both close the prompt.
        FirebaseManager.LogRatingsPromptChoice(_currentScreen, choice ? "yes" : "no");
        Close(RATE_US);
    }

    /// <summary>
    /// The data names a found sticker by its pack and its index in that pack's list.
    /// </summary>
    protected void OnShowStickerCloseup(object data)
    {
        GameSummary summary = (GameSummary)data;
        // A GameSummary here is only a locator: a pack name and an index into that pack's sticker
        // list.
        Silhouwhat sticker = _packManager.GetValue(summary.packName).silhouwhats[summary.silhouwhatIndex];
        // The saved completion of the sticker serves both as the star count and as the gold state.
        int stars = _appConfig.GetSilhouwhatProgressJSONFromName(summary.packName, sticker.id).completion;

        StickerCloseupView closeup = View<StickerCloseupView>(STICKER_CLOSEUP);
        closeup.titleText.text = sticker.answer;
        closeup.silhouwhatImage.sprite = _spriteManager.GetValue(sticker.id);
        closeup.SetStars(stars);
        closeup.SetGold(stars);
        closeup.SetData(summary.packName);
        Open(STICKER_CLOSEUP);
    }

    protected void OnPlayCategory(string packName)
    {
        // Takes the first level whose packs list the pack; First throws InvalidOperationException
        // when no level lists it.
        LevelJSON level = _appConfig.gameConfig.levels.First(candidate => candidate.packs.Contains(packName));
        // The GAME_START subscription also closes the close-up this button sits on.
        SendMessage(GameMessageConfig.GAME_START, new GameStartData { packName = packName, levelData = level });
    }

    #endregion Game windows

    #region Debug console

    /// <summary>
    /// Each control is named after its id, so the host can find it.
    /// </summary>
    protected void FillConsole()
    {
        DebugMenu menu = _console.GetComponent<DebugMenu>();

        foreach (string id in new string[] { "addHints", "clearHints", "deleteProgress" })
        {
            SimpleButtonView button = AddConsoleControl<SimpleButtonView>(menu, "DebugButton", id);
            button.id = id;
            button.GetComponentInChildren<Text>().text = id;
            // Each button is wired to the menu's handler, and this controller listens to the
            // menu's own ButtonPressed event below.
            button.ButtonPressed += menu.OnChildButtonPressed;
        }

        SimpleSliderView slider = AddConsoleControl<SimpleSliderView>(menu, "DebugSlider", "masterVolume");
        // The slider starts at the saved master volume.
        slider.SetValue(_appConfig.playerProfile.masterVolume);
        slider.ValueUpdated += menu.OnChildSliderChanged;

        menu.ButtonPressed += OnConsoleButtonPressed;
        // The slider id is ignored, so every slider change from the menu is sent as the master
        // volume.
        menu.SliderChanged += (id, value) => SendMessage(GameMessageConfig.UPDATE_MASTER_VOLUME, value);
    }

    protected T AddConsoleControl<T>(DebugMenu menu, string prefabName, string id) where T : class
    {
        // The prefab is loaded from Resources/Prefabs on every call.
        IView control = CreateView(Resources.Load<GameObject>("Prefabs/" + prefabName));
        control.gameObject.name = id;
        menu.AddView(control);
        // Yields null when the created view is not a T.
        return control as T;
    }

    protected void OnConsoleButtonPressed(string id)
    {
        switch (id)
        {
            case "addHints":
                SendMessage(GameMessageConfig.ADD_CURRENCY, CONSOLE_HINTS);
                break;
            case "clearHints":
                SendMessage(GameMessageConfig.CLEAR_CURRENCY, null);
                break;
            default:
                // Any id other than the two above deletes the player's progress, which is how the
                // deleteProgress button gets here.
                SendMessage(GameMessageConfig.DELETE_PLAYER_PROGRESS, null);
                break;
        }
    }

    #endregion Debug console
}
