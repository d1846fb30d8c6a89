using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds and switches the full-screen views: the loading view first, then the main screens, and
/// drives the screens of play from GameController's messages. lastScreen names the screen that
/// back returns to; it stays empty on the first screen.
/// </summary>
public class ScreenController : AbstractViewController
{
    public string lastScreen = string.Empty;

    protected const string LOADING_SCREEN = "LoadingScreen";
    protected const string TITLE_SCREEN = "TitleScreen";
    protected const string LEVEL_SELECT_SCREEN = "LevelSelectScreen";
    protected const string GAME_SCREEN = "GameScreen";
    protected const string SUMMARY_SCREEN = "SummaryScreen";
    protected const string END_GAME_SCREEN = "EndGameScreen";
    protected const string STICKER_BOOK_SCREEN = "StickerBookScreen";
    protected static readonly string[] MAIN_SCREENS = { TITLE_SCREEN, LEVEL_SELECT_SCREEN, GAME_SCREEN, SUMMARY_SCREEN, END_GAME_SCREEN, STICKER_BOOK_SCREEN };

    /// <summary>
    /// The screen back returns to from each screen; the title and the summary have none.
    /// </summary>
    protected static readonly Dictionary<string, string> BACK_SCREENS = new Dictionary<string, string>()
    {
        { LEVEL_SELECT_SCREEN, TITLE_SCREEN }, { STICKER_BOOK_SCREEN, LEVEL_SELECT_SCREEN }, { GAME_SCREEN, LEVEL_SELECT_SCREEN }, { END_GAME_SCREEN, LEVEL_SELECT_SCREEN }
    };

    /// <summary>
    /// The loading bar moves once for the config, once for the assets and once for each of the
    /// four view controllers that build the main views.
    /// </summary>
    protected const float LOAD_STEPS = 6f;

    protected AppConfig _appConfig;
    protected PackManager _packManager;
    protected SpriteManager _spriteManager;

    protected string _currentScreen = string.Empty;
    protected int _loadStepsDone;
    protected bool _mainViewsCreated;
    protected Action _transitionSwap;
    protected string _currentStickerId;

    protected TitleScreenView _title;
    protected LevelSelectScreenView _levelSelect;
    protected GameScreenView _game;
    protected SummaryScreenView _summary;
    protected EndGameScreenView _endGame;
    protected StickerBookScreenView _stickerBook;

    public ScreenController(MessageManager messageManager, AppConfig appConfig, PackManager packManager, SpriteManager spriteManager,
                            TextManager textManager, GameObject canvasParent, string viewsPath) : base(messageManager, canvasParent, viewsPath)
    {
        _appConfig = appConfig;
        _packManager = packManager;
        _spriteManager = spriteManager;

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
        Subscribe(GameMessageConfig.ARGO_USER_READY, OnArgoUserReady);
        Subscribe(GameMessageConfig.ARGO_LOAD_PLAYER_PROFILE_COMPLETE, OnProfileLoaded);
        Subscribe(GameMessageConfig.SCREEN_TRANSITION_READY, OnTransitionReady);
        Subscribe(GameMessageConfig.BACK_BUTTON_PRESSED, OnBackButtonPressed);
        Subscribe(GameMessageConfig.SWIPE_GESTURE, OnSwipe);
        Subscribe(GameMessageConfig.GAME_START, OnGameStart);
        Subscribe(GameMessageConfig.CURRENT_STICKER_DATA, OnCurrentStickerData);
        Subscribe(GameMessageConfig.SET_LETTER_TILES, OnSetLetterTiles);
        Subscribe(GameMessageConfig.GAME_NEW_SILHOUWHAT, OnNewSilhouwhat);
        Subscribe(GameMessageConfig.GAME_WAIT_FOR_FIRST_USER_ACTION, OnWaitForFirstUserAction);
        Subscribe(GameMessageConfig.GAME_WAIT_FOR_USER_ACTION, OnWaitForUserAction);
        Subscribe(GameMessageConfig.USED_PAINTBALLS, OnUsedPaintballs);
        Subscribe(GameMessageConfig.GUESS_RESULT, OnGuessResult);
        Subscribe(GameMessageConfig.CURRENCY_SPEND_RESPONSE, OnCurrencySpendResponse);
        Subscribe(GameMessageConfig.GAME_SHOW_SUMMARY, OnShowSummary);
        Subscribe(GameMessageConfig.GAME_END, OnGameEnd);
    }

    protected override void AddViewListeners()
    {
        foreach (IView view in _viewDictionary.Values)
        {
            (view as AbstractView).OnSoundEmission += OnSoundEmission;
        }

        _title = _viewDictionary[TITLE_SCREEN] as TitleScreenView;
        _levelSelect = _viewDictionary[LEVEL_SELECT_SCREEN] as LevelSelectScreenView;
        _game = _viewDictionary[GAME_SCREEN] as GameScreenView;
        _summary = _viewDictionary[SUMMARY_SCREEN] as SummaryScreenView;
        _endGame = _viewDictionary[END_GAME_SCREEN] as EndGameScreenView;
        _stickerBook = _viewDictionary[STICKER_BOOK_SCREEN] as StickerBookScreenView;

        _title.ChildButtonPressed += OnTitleButtonPressed;
        _levelSelect.ChildButtonPressed += OnPackButtonPressed;
        _levelSelect.StickerButtonPressed += OnStickerBookButtonPressed;
        _levelSelect.UnlockPressed += OnUnlockPressed;

        _game.Initialize(new string[] { "correct" });
        _game.OnButtonPressed += OnGameButtonPressed;
        _game.OnPaintballPressed += OnPaintballPressed;
        _game.OnPaintballDropped += OnPaintballDropped;
        _game.OnCorrectAnswerAnimationComplete += OnCorrectAnswerAnimationComplete;
        _game.OnSharePressed += OnSharePressed;
        _game.ballView.OnSoundTriggered += OnSoundEmission;
        _game.firstBallView.OnSoundTriggered += OnSoundEmission;
        _game.letterTilesView.GuessSubmitted += OnGuessSubmitted;
        _game.letterTilesView.TriggerGameSave += OnTilesMoved;

        _summary.ButtonPressed += OnSummaryButtonPressed;
        _endGame.ButtonPressed += OnEndGameButtonPressed;

        _stickerBook.OnPlayCategoryButtonPressed += OnPlayCategoryPressed;
        _stickerBook.OnBackButtonPressed += OnStickerBookBackPressed;
        foreach (StickerItemView item in _stickerBook.stickerItems)
        {
            item.OnStickerPressed += OnStickerPressed;
        }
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
    /// finds them built. Each level of the config gets its own LevelView, named level1, level2...
    /// </summary>
    protected void OnCreateMainViews(object data)
    {
        if (_mainViewsCreated)
        {
            return;
        }

        Debug.Log("CREATING MAIN VIEWS");
        _mainViewsCreated = true;
        CreateViews(MAIN_SCREENS);
        AddViewListeners();

        GameObject levelViewPrefab = Resources.Load<GameObject>("Prefabs/LevelView");
        for (int i = 0; i < _appConfig.gameConfig.levels.Length; i++)
        {
            LevelView levelView = CreateView(levelViewPrefab) as LevelView;
            levelView.name = "level" + (i + 1);
            levelView.OnSoundEmission += OnSoundEmission;
            _levelSelect.AddView(levelView);
        }

        SendMessage(GameMessageConfig.MAIN_VIEWS_CREATED, null);
    }

    /// <summary>
    /// The data is true when the player is signed in with Facebook.
    /// </summary>
    protected void OnMenuEnter(object data)
    {
        Debug.Log("ENTERING MENU");
        Hide(LOADING_SCREEN);
        _title.SetFacebookLoginStatus((bool)data);
        ShowScreen(TITLE_SCREEN);
        FirebaseManager.LogLoadingScreenComplete();
    }

    /// <summary>
    /// Also sent while loading, before the title exists.
    /// </summary>
    protected void OnArgoUserReady(object data)
    {
        if (_mainViewsCreated)
        {
            _title.SetFacebookLoginStatus((bool)data);
        }
    }

    /// <summary>
    /// A profile loaded once the views exist, after a login before play, shows its hints in the
    /// top bar.
    /// </summary>
    protected void OnProfileLoaded(object data)
    {
        if (_mainViewsCreated)
        {
            SendMessage(GameMessageConfig.TOGGLE_TOP_BAR, true);
        }
    }

    #endregion Load

    #region Screens

    /// <summary>
    /// Swaps the current screen for another and tells the HUD, analytics, gestures and audio. The
    /// summary shows over the game screen, whose characters celebrate behind it. The level select is
    /// redrawn from the profile whenever it shows.
    /// </summary>
    protected void ShowScreen(string screenName)
    {
        if (_currentScreen != string.Empty && screenName != SUMMARY_SCREEN)
        {
            Hide(_currentScreen);
        }

        lastScreen = BACK_SCREENS.GetValueOrDefault(screenName, string.Empty);
        _currentScreen = screenName;
        Show(screenName);

        if (screenName == LEVEL_SELECT_SCREEN)
        {
            DrawLevelSelect();
        }

        bool inPlay = screenName == GAME_SCREEN || screenName == SUMMARY_SCREEN;
        SendMessage(GameMessageConfig.ANALYTICS_LOG_SCREEN, new Anal.ScreenData() { currentScreenName = screenName });
        SendMessage(GameMessageConfig.TOGGLE_TOP_BAR, true);
        SendMessage(GameMessageConfig.TOGGLE_BACK_BUTTON, screenName == GAME_SCREEN);
        SendMessage(screenName == STICKER_BOOK_SCREEN ? GameMessageConfig.ENABLE_GESTURES : GameMessageConfig.DISABLE_GESTURES, null);
        SendMessage(GameMessageConfig.PLAY_MUSIC, inPlay ? "Music_Game" : "Music_Title");
    }

    /// <summary>
    /// The swap runs once the transition covers the screen.
    /// </summary>
    protected void Transition(string transitionName, Action swap)
    {
        _transitionSwap = swap;
        SendMessage(GameMessageConfig.SCREEN_TRANSITION_REQUESTED, transitionName);
    }

    protected void OnTransitionReady(object data)
    {
        _transitionSwap();
        SendMessage(GameMessageConfig.SCREEN_TRANSITION_DISMISSED, null);
    }

    /// <summary>
    /// The data is false from the top bar and null from Escape. Play is left through
    /// GAME_QUIT_TO_MENU.
    /// </summary>
    protected void OnBackButtonPressed(object data)
    {
        if (_currentScreen == GAME_SCREEN || _currentScreen == END_GAME_SCREEN)
        {
            QuitToMenu(_currentScreen == END_GAME_SCREEN);
        }
        else
        {
            ShowScreen(lastScreen);
        }
    }

    /// <summary>
    /// True once the pack is finished: GameController then logs no quit for the sticker.
    /// </summary>
    protected void QuitToMenu(bool packFinished)
    {
        SendMessage(GameMessageConfig.GAME_QUIT_TO_MENU, packFinished);
        ShowScreen(LEVEL_SELECT_SCREEN);
    }

    protected void OnTitleButtonPressed(string buttonName)
    {
        switch (buttonName)
        {
            case "start":
                FirebaseManager.LogPlayButtonPressed();
                Transition("TransitionCharacterWipe", () => ShowScreen(LEVEL_SELECT_SCREEN));
                break;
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

    #region Level select

    /// <summary>
    /// Each pack's bar and text count its found stickers; bit i of the completion is pack i finished.
    /// </summary>
    protected void DrawLevelSelect()
    {
        PlayerProfileJSON profile = _appConfig.playerProfile;
        List<LevelView> views = _levelSelect.GetViews();
        for (int i = 0; i < views.Count; i++)
        {
            LevelView view = views[i];
            LevelJSON level = _appConfig.gameConfig.levels[i];
            Button[] buttons = { view.packButton1, view.packButton2, view.packButton3 };
            Image[] bars = { view.progressBar1, view.progressBar2, view.progressBar3 };
            Text[] texts = { view.packCompletionText1, view.packCompletionText2, view.packCompletionText3 };
            int completion = 0;

            view.levelData = level;
            view.titleText.text = level.levelName;
            view.speechContainer.GetComponentInChildren<Text>().text = profile.overallCompleteCount + "/" + level.requiredCompleteCount + " stars";
            for (int j = 0; j < buttons.Length; j++)
            {
                PackCompletionJSON progress = _appConfig.GetCompletionJSONFromPackName(level.packs[j]);
                int found = progress.silhouwhatProgress.Count;
                int total = _packManager.GetValue(level.packs[j]).silhouwhats.Count;
                buttons[j].GetComponentInChildren<Text>().text = level.packs[j];
                bars[j].fillAmount = (float)found / total;
                texts[j].text = found + "/" + total;
                completion |= progress.packAlreadyCompleted ? 1 << j : 0;
            }

            view.SetEnabled(i == 0 || profile.unlockedLevelIndexes.Contains(i));
            view.SetCompletion(completion);
            view.SetTutorialState(profile.hasSeenTutorial);
        }
    }

    protected void OnPackButtonPressed(string packName, int buttonIndex, LevelJSON levelData)
    {
        FirebaseManager.LogLevelStart(levelData.levelName);
        SendMessage(GameMessageConfig.GAME_START, new GameStartData() { packName = packName, levelData = levelData });
    }

    /// <summary>
    /// Short of the level's star count nothing unlocks.
    /// </summary>
    protected void OnUnlockPressed(int levelIndex)
    {
        LevelJSON level = _appConfig.gameConfig.levels[levelIndex];
        PlayerProfileJSON profile = _appConfig.playerProfile;
        if (profile.overallCompleteCount < level.requiredCompleteCount)
        {
            return;
        }

        profile.unlockedLevelIndexes.Add(levelIndex);
        SendMessage(GameMessageConfig.SAVE_PLAYER_PROFILE, null);
        _levelSelect.GetViews()[levelIndex].Unlock();
        FirebaseManager.LogLevelUnlock(level.levelName, profile.overallCompleteCount.ToString());
    }

    protected void OnStickerBookButtonPressed(LevelJSON levelData)
    {
        Transition("TransitionStickerBookOpen", () => ShowStickerBook(levelData));
    }

    #endregion Level select

    #region Game

    /// <summary>
    /// GameController sets a sticker up before this controller hears GAME_START, so the game screen
    /// shows with the sticker's first message, and the category progress starts from nothing before
    /// GameController moves it.
    /// </summary>
    protected void OnCurrentStickerData(object data)
    {
        if (_currentScreen != GAME_SCREEN)
        {
            ShowScreen(GAME_SCREEN);
            SendMessage(GameMessageConfig.RESET_CATEGORY_PROGRESS, null);
        }

        _currentStickerId = (string)data;
        _game.silhouwhatSprite.sprite = _spriteManager.GetValue(_currentStickerId);
    }

    protected void OnGameStart(object data)
    {
        _game.SharingLink = _appConfig.gameConfig.sharingURL;
        SendMessage(GameMessageConfig.UPDATE_LEVEL_INDEX, ((GameStartData)data).levelData.levelName);
    }

    protected void OnSetLetterTiles(object data)
    {
        _game.letterTilesView.SetData((LetterViewData)data);
        _game.letterTilesView.DisplayNewBoard();
    }

    protected void OnNewSilhouwhat(object data)
    {
        _game.ballView.Reset();
        _game.firstBallView.Reset();
    }

    /// <summary>
    /// Until the first shot only the first ball plays: the tiles and hints wait for it.
    /// </summary>
    protected void OnWaitForFirstUserAction(object data)
    {
        _game.firstBallView.firstBallData = _appConfig.gameConfig.paintBalls[0];
        _game.ballView.gameObject.SetActive(false);
        _game.firstBallView.gameObject.SetActive(true);
        _game.firstBallView.CharacterJumpIn();
        _game.SetDraggableEnabled(true);
        SetGuessingEnabled(false);
    }

    protected void OnWaitForUserAction(object data)
    {
        _game.ballView._ballData = _appConfig.gameConfig.paintBalls;
        _game.firstBallView.gameObject.SetActive(false);
        _game.ballView.gameObject.SetActive(true);
        _game.ballView.CharacterJumpIn();
        SetGuessingEnabled(true);
    }

    protected void SetGuessingEnabled(bool enable)
    {
        _game.letterTilesView.isInteractable = enable;
        _game.hintButtons.SetActive(enable);
    }

    protected void OnUsedPaintballs(object data)
    {
        _game.ballView.UpdateBallDisplay((List<string>)data);
    }

    protected void OnPaintballPressed(GameObject characterButton)
    {
        SendMessage(GameMessageConfig.PAINTBALL_SELECTED, characterButton.name);
    }

    protected void OnPaintballDropped(Vector3 position)
    {
        SendMessage(GameMessageConfig.FIRE_PAINTBALL, position);
    }

    protected void OnTilesMoved(string input)
    {
        SendMessage(GameMessageConfig.SAVE_CURRENT_GAME_PROGRESS, _game.letterTilesView.GetCurrentGameData());
    }

    protected void OnGuessSubmitted(string guess)
    {
        SendMessage(GameMessageConfig.GUESS_SUBMITTED, guess);
    }

    protected void OnGuessResult(object data)
    {
        if (!(bool)data)
        {
            _game.letterTilesView.PlayIncorrectAnswerAnimation();
            return;
        }

        SetGuessingEnabled(false);
        _game.SetDraggableEnabled(false);
        _game.SetTrigger("correct");
    }

    protected void OnCorrectAnswerAnimationComplete()
    {
        SendMessage(GameMessageConfig.CORRECT_GUESS_ANIMATION_COMPLETE, null);
    }

    protected void OnGameButtonPressed(string buttonName)
    {
        switch (buttonName)
        {
            case "hint":
                SendMessage(GameMessageConfig.REQUEST_SPEND_CURRENCY, 1);
                break;
            case "fbshare":
                SendMessage(GameMessageConfig.FB_NEWSFEED_SHARE, _currentStickerId);
                break;
            default:
                break;
        }
    }

    protected void OnCurrencySpendResponse(object data)
    {
        if (!(bool)data)
        {
            SendMessage(GameMessageConfig.SHOW_SHOP, "gameplay");
            return;
        }

        _game.letterTilesView.UseHint();
    }

    protected void OnSharePressed()
    {
        _appConfig.playerProfile.userData.shareCount++;
        SendMessage(GameMessageConfig.SAVE_PLAYER_PROFILE, null);
        FirebaseManager.LogShare("native", "sticker", _currentStickerId);
    }

    #endregion Game

    #region Summary and end

    /// <summary>
    /// The stars play from the balls left; the gilding is golden at three stars, counted as
    /// GameController counts them for the profile.
    /// </summary>
    protected void OnShowSummary(object data)
    {
        GameSummary summary = (GameSummary)data;
        Silhouwhat sticker = _packManager.GetValue(summary.packName).silhouwhats[summary.silhouwhatIndex];
        int stars = (int)Math.Ceiling(summary.remainingBalls.Count * 3f / _appConfig.gameConfig.paintBalls.Length);

        _summary.silhouwhatNameText.text = sticker.answer.ToUpper();
        _summary.silhouwhatImage.sprite = _spriteManager.GetValue(sticker.id);
        _summary.InitScreen();
        ShowScreen(SUMMARY_SCREEN);
        _summary.ResetStars();
        _summary.PlaySummaryAnimation(summary.remainingBalls.Count);
        _summary.PlayGuildingAnimation(stars == 3);
    }

    /// <summary>
    /// The continue button hides until the next summary's stars show it.
    /// </summary>
    protected void OnSummaryButtonPressed(string buttonName)
    {
        _summary.continueButton.SetActive(false);
        ShowScreen(GAME_SCREEN);
        SendMessage(GameMessageConfig.GAME_FINISH_SILHOUWHAT, null);
        SendMessage(GameMessageConfig.GAME_CONTINUE, null);
    }

    protected void OnGameEnd(object data)
    {
        ShowScreen(END_GAME_SCREEN);
        _endGame.PlayAnims();
    }

    protected void OnEndGameButtonPressed(string buttonName)
    {
        QuitToMenu(true);
    }

    #endregion Summary and end

    #region Sticker book

    /// <summary>
    /// One page for each of the level's packs. The sprites are drawn once the book shows, since
    /// drawing starts its animation.
    /// </summary>
    protected void ShowStickerBook(LevelJSON level)
    {
        List<Pack> packs = level.packs.Select(packName => _packManager.GetValue(packName)).ToList();
        List<List<Sprite>> sprites = packs.Select(pack => pack.silhouwhats.Select(sil => _spriteManager.GetValue(sil.id)).ToList()).ToList();

        _stickerBook.SetLevelData(level, level.packs.Select(packName => _appConfig.GetCompletionJSONFromPackName(packName)).ToList());
        _stickerBook.InitScreen(_spriteManager.GetValue("unknown"));
        ShowScreen(STICKER_BOOK_SCREEN);
        _stickerBook.SetLevelData(sprites, packs);
    }

    protected void OnSwipe(object data)
    {
        switch ((Gestures.Swipe)data)
        {
            case Gestures.Swipe.LEFT:
                _stickerBook.PageForwards();
                break;
            case Gestures.Swipe.RIGHT:
                _stickerBook.PageBackwards();
                break;
            default:
                break;
        }
    }

    protected void OnPlayCategoryPressed(string packName)
    {
        SendMessage(GameMessageConfig.GAME_START, new GameStartData() { packName = packName, levelData = _stickerBook.LevelData });
    }

    protected void OnStickerBookBackPressed(string buttonName)
    {
        ShowScreen(LEVEL_SELECT_SCREEN);
    }

    /// <summary>
    /// Only a found sticker opens its close-up; the item's place on the page is its index in the pack.
    /// </summary>
    protected void OnStickerPressed(StickerItemView item)
    {
        if (item.id != "?")
        {
            SendMessage(GameMessageConfig.SHOW_POPUP, new GameSummary() { packName = _stickerBook.GetCurrentPagePack(), silhouwhatIndex = _stickerBook.stickerItems.IndexOf(item) });
        }
    }

    #endregion Sticker book
}
