/*
 * Runs the game from app start to the end of each pack, reacting to messages on a shared message
 * manager and answering with messages of its own. Loading is a chain of handlers: config leads to
 * assets, game services and ads, then an optional sign-in and profile sync, and finally the
 * creation of the main views. When all four view controllers report in, the state machine moves to
 * MENU. Each sticker then runs GAME_NEW_SILHOUWHAT, the wait states, GAME_SUMMARY and
 * GAME_FINISH_SILHOUWHAT. Progress lives in _appConfig's player profile, which the handlers change
 * in place and then ask to be saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Owns the game state machine and the per-pack play state; it only reacts to incoming messages and
/// to the paint gun's PaintFired event.
/// </summary>
public class GameController : AbstractMessenger
{
    #region States

    /// <summary>
    /// States of the game flow; the transition table in SetupStateMachine decides which states may
    /// follow each one.
    /// </summary>
    public enum GameState
    {
        APP_LOAD = 0,
        MENU,
        GAME_START,
        GAME_NEW_SILHOUWHAT,
        GAME_WAIT_FOR_FIRST_USER_ACTION,
        GAME_WAIT_FOR_USER_ACTION,
        GAME_SUMMARY,
        GAME_FINISH_SILHOUWHAT,
        PAUSED,
        GAME_END
    }

    #endregion States

    #region Properties

    /// <summary>
    /// Counts MAIN_VIEWS_CREATED messages; OnViewsCreated finishes loading when this reaches
    /// _viewControllerCount.
    /// </summary>
    protected int _viewControllerLoadedCount;
    /// <summary>
    /// Number of view controllers that must report creation before the menu opens.
    /// </summary>
    protected int _viewControllerCount = 4;

    #endregion Properties

    #region Members

    /// <summary>
    /// Created in OnApplicationStart rather than the constructor, so no state change can happen
    /// before APP_START arrives.
    /// </summary>
    protected StateMachine<GameState> _stateMachine;

    protected PackManager _packManager;
    protected SpriteManager _spriteManager;
    protected LetterComponent _letterComponent;
    protected AppConfig _appConfig;

    protected TintedSprite _silhouwhatSprite;
    protected ParticleGun _paintGun;

    protected PluginContainer _pluginContainer;

    protected Pack _currentPack;
    /// <summary>
    /// In-progress entry for the sticker on screen, set by OnNewSilhouwhat and read by
    /// StartNewSilhouwhat, OnPaintFired and OnGameQuitToMenu.
    /// </summary>
    protected InProgressJSON _currentInProgress;

    /// <summary>
    /// Position in the pack's play order; once the pack has been completed it indexes
    /// randomizedOrder instead of the sticker list directly.
    /// </summary>
    protected int _currentSilhouwhatIndex;

    /// <summary>
    /// Kept from the last GAME_START message so OnGameContinue can read the level's reward,
    /// achievement code and pack list.
    /// </summary>
    protected GameStartData _gsData;
    protected bool _isConnectedToInternet;
    /// <summary>
    /// Number of startup services still to report before the sign-in step; set in OnConfigLoaded
    /// and counted down by ServiceLoadComplete.
    /// </summary>
    protected int _servicesPendingCompletion;

    #endregion Members

    #region Setup

    /// <summary>
    /// Subscribes straight away, so the messages it relies on must not be sent before it is
    /// constructed.
    /// </summary>
    public GameController(
        MessageManager messageManager,
        PackManager packManager,
        SpriteManager spriteManager,
        AppConfig appConfig,
        ParticleGun paintGun,
        TintedSprite silhouwhatSprite,
        PluginContainer pluginContainer,
        bool isConnectedToInternet) : base(messageManager)
    {
        _packManager = packManager;
        _spriteManager = spriteManager;
        _appConfig = appConfig;
        // The letter component is made here rather than passed in, so its answer and guess state
        // belong to this controller only.
        _letterComponent = new LetterComponent();

        _paintGun = paintGun;
        _silhouwhatSprite = silhouwhatSprite;
        _pluginContainer = pluginContainer;
        _isConnectedToInternet = isConnectedToInternet;

        AddEventListeners();
        AddMessageSubscriptions();
    }
    
    /// <summary>
    /// Each message is tied to one handler for the life of the controller; OnGameStartMessage later
    /// drops the loading ones.
    /// </summary>
    protected void AddMessageSubscriptions()
    {
        Subscribe(GameMessageConfig.APP_START, OnApplicationStart);
        Subscribe(GameMessageConfig.INITIAL_VIEWS_CREATED, OnInitialViewsCreated);
        Subscribe(GameMessageConfig.CONFIG_LOADED, OnConfigLoaded);
        Subscribe(GameMessageConfig.ASSET_LOAD_COMPLETE, OnAssetsLoaded);
        Subscribe(GameMessageConfig.GAME_SERVICES_READY, OnGameServicesReady);
        Subscribe(GameMessageConfig.GAME_SERVICES_LOGIN_FAILED, OnGameServicesLoginFailed);
        Subscribe(GameMessageConfig.ADS_INIT_COMPLETE, OnAdsInitialized);
        Subscribe(GameMessageConfig.ASYNC_INIT_STATE_CONTINUE, OnAsyncComponentsContinue);
        Subscribe(GameMessageConfig.FB_LOGIN_REQUESTED, OnFBLoginRequested);
        Subscribe(GameMessageConfig.FB_LOGIN_CHECK_TRUE, OnFBLoginCheckTrue);
        Subscribe(GameMessageConfig.FB_LOGIN_CHECK_FALSE, OnFBLoginCheckFalse);
        Subscribe(GameMessageConfig.ARGO_USER_READY, OnArgoUserAuthComplete);
        Subscribe(GameMessageConfig.ARGO_LOAD_GAME_CONFIG_FAILED, OnAWSGameConfFailure);
        Subscribe(GameMessageConfig.ARGO_LOAD_GAME_CONFIG_COMPLETE, OnAWSGameConfSuccess);
        Subscribe(GameMessageConfig.ARGO_LOAD_PLAYER_PROFILE_COMPLETE, OnAWSPlayerProfSuccess);
        Subscribe(GameMessageConfig.ARGO_LOAD_PLAYER_PROFILE_FAILED, OnAWSPlayerProfFailure);
        Subscribe(GameMessageConfig.MAIN_VIEWS_CREATED, OnViewsCreated);
        Subscribe(GameMessageConfig.GAME_START, OnGameStartMessage);
        Subscribe(GameMessageConfig.GAME_FINISH_SILHOUWHAT, OnSilhouwhatFinished);
        Subscribe(GameMessageConfig.GAME_CONTINUE, OnGameContinue);
        Subscribe(GameMessageConfig.GAME_PAUSE, OnGamePause);
        Subscribe(GameMessageConfig.GAME_RESUME, OnGameResume);
        Subscribe(GameMessageConfig.SAVE_CURRENT_GAME_PROGRESS, OnSaveCurrentGameProgress);
        Subscribe(GameMessageConfig.GAME_QUIT_TO_MENU, OnGameQuitToMenu);
        Subscribe(GameMessageConfig.GUESS_SUBMITTED, OnGuessSubmitted);
        Subscribe(GameMessageConfig.CORRECT_GUESS_ANIMATION_COMPLETE, OnCorrectGuessAnimationComplete);
        Subscribe(GameMessageConfig.PAINTBALL_SELECTED, OnPaintBallSelected);
        Subscribe(GameMessageConfig.CURRENCY_SPEND_RESPONSE, OnUseHintRequest);
        Subscribe(GameMessageConfig.FIRE_PAINTBALL, OnFirePaintball);
    }

    /// <summary>
    /// Called once play begins, so late loading and sign-in replies can no longer send
    /// CREATE_MAIN_VIEWS again or restart the sync chain.
    /// </summary>
    protected void UnsubscribeFromLoadMessages()
    {
        Unsubscribe(GameMessageConfig.ASYNC_INIT_STATE_CONTINUE, OnAsyncComponentsContinue);
        Unsubscribe(GameMessageConfig.FB_LOGIN_REQUESTED, OnFBLoginRequested);
        Unsubscribe(GameMessageConfig.FB_LOGIN_CHECK_TRUE, OnFBLoginCheckTrue);
        Unsubscribe(GameMessageConfig.FB_LOGIN_CHECK_FALSE, OnFBLoginCheckFalse);
        Unsubscribe(GameMessageConfig.ARGO_USER_READY, OnArgoUserAuthComplete);
        Unsubscribe(GameMessageConfig.ARGO_LOAD_GAME_CONFIG_FAILED, OnAWSGameConfFailure);
        Unsubscribe(GameMessageConfig.ARGO_LOAD_GAME_CONFIG_COMPLETE, OnAWSGameConfSuccess);
        Unsubscribe(GameMessageConfig.ARGO_LOAD_PLAYER_PROFILE_COMPLETE, OnAWSPlayerProfSuccess);
        Unsubscribe(GameMessageConfig.ARGO_LOAD_PLAYER_PROFILE_FAILED, OnAWSPlayerProfFailure);
    }
    
    /// <summary>
    /// OnPaintFired runs for every shot the paint gun fires, whether started by FIRE_PAINTBALL or
    /// by the gun's own input.
    /// </summary>
    protected void AddEventListeners()
    {
        _paintGun.PaintFired += OnPaintFired;
    }

    /// <summary>
    /// Each entry gives a state, an optional enter callback, a second unused slot and the states
    /// allowed to follow it. GAME_NEW_SILHOUWHAT is the only state with a callback,
    /// OnNewSilhouwhat. PAUSED can only go back to one of the two wait states, and GAME_END can
    /// restart a pack or return to the menu.
    /// </summary>
    protected void SetupStateMachine()
    {
        StateData<GameState>[] data = new StateData<GameState>[]
        {
            new StateData<GameState>(
            //[0] APP_LOAD
                GameState.APP_LOAD,
                null,
                null,
                new GameState[] { GameState.MENU },
                true
            ),
            new StateData<GameState>(
            //[1] MENU
                GameState.MENU,
                null,
                null,
                new GameState[] { GameState.GAME_START },
                true
            ),
            new StateData<GameState>(
                GameState.GAME_START,
            //[2] GAME_START
                null,
                null,
                new GameState[] { GameState.GAME_NEW_SILHOUWHAT, GameState.GAME_END },
                true
            ),
            new StateData<GameState>(
            //[3] GAME_NEW_SILHOUWHAT
                GameState.GAME_NEW_SILHOUWHAT,
                new StateData<GameState>.StateCallback(OnNewSilhouwhat),
                null,
                new GameState[] { GameState.GAME_WAIT_FOR_FIRST_USER_ACTION },
                true
            ),
            new StateData<GameState>(
            //[4] GAME_WAIT_FOR_FIRST_USER_ACTION
                GameState.GAME_WAIT_FOR_FIRST_USER_ACTION,
                null,
                null,
                new GameState[] { GameState.MENU, GameState.PAUSED, GameState.GAME_WAIT_FOR_USER_ACTION },
                true
            ),
            new StateData<GameState>(
            //[5] GAME_WAIT_FOR_USER_ACTION
                GameState.GAME_WAIT_FOR_USER_ACTION,
                null,
                null,
                new GameState[] { GameState.MENU, GameState.PAUSED, GameState.GAME_SUMMARY },
                true
            ),
            new StateData<GameState>(
            //[6] GAME_SUMMARY
                GameState.GAME_SUMMARY,
                null,
                null,
                new GameState[] { GameState.GAME_FINISH_SILHOUWHAT },
                true
            ),
            new StateData<GameState>(
            //[7] GAME_FINISH_SILHOUWHAT
                GameState.GAME_FINISH_SILHOUWHAT,
                null,
                null,
                new GameState[] { GameState.GAME_NEW_SILHOUWHAT, GameState.GAME_END },
                true
            ),
            new StateData<GameState>(
            //[8] GAME_END
                GameState.GAME_END,
                null,
                null,
                new GameState[] { GameState.MENU, GameState.GAME_START },
                true
            ),
            new StateData<GameState>(
            //[9] PAUSED
                GameState.PAUSED,
                null,
                null,
                new GameState[] { GameState.GAME_WAIT_FOR_FIRST_USER_ACTION, GameState.GAME_WAIT_FOR_USER_ACTION },
                true
            )
        };

        _stateMachine = new StateMachine<GameState>(data);
    }

    #endregion Setup

    #region Event Handlers

    /// <summary>
    /// Prepares the sticker picked by GetCurrentSilhouwhat: its sprite, scale and random tilt, the
    /// letter tiles for its answer, and its in-progress entry. It then logs start events, and logs
    /// a category start when the index is 0, meaning the first sticker of the pack.
    /// </summary>
    protected void OnNewSilhouwhat()
    {
        Silhouwhat sil = GetCurrentSilhouwhat();
        Sprite silSprite = _spriteManager.GetValue(sil.id);
        _silhouwhatSprite.GetComponent<SpriteRenderer>().sprite = silSprite;

        _silhouwhatSprite.transform.localScale = Vector3.one * _appConfig.gameConfig.balancingSettings.silScale;

        // silRotation is the full width of the tilt range, centred on zero. For example, 30 gives
        // a random z rotation between -15 and +15 degrees; only z is replaced, and x and y keep
        // their current values.
        float silSpinAmount = _appConfig.gameConfig.balancingSettings.silRotation;
        float silSpinBy = UnityEngine.Random.value * silSpinAmount - silSpinAmount / 2;
        Vector3 silSpinEuler = _silhouwhatSprite.transform.localRotation.eulerAngles;
        silSpinEuler.z = silSpinBy;
        _silhouwhatSprite.transform.localRotation = Quaternion.Euler(silSpinEuler);

        // totalLetters is set before setAnswer, so the tile pool for this answer is built with the
        // configured tile count.
        _letterComponent.totalLetters = _appConfig.gameConfig.balancingSettings.wordPoolTileCount;
        string answerStr = sil.answer;

        _letterComponent.setAnswer(answerStr);

        SendMessage(GameMessageConfig.CURRENT_STICKER_DATA, sil.id);

        // Reuses the saved entry when it belongs to this sticker, so its saved letter tiles, shots
        // and counts come back; otherwise a fresh entry with playCount 1 is made.
        _currentInProgress = GetCurrentInProgressData(sil);

        LetterViewData letterData = _currentInProgress.letterData;
        SendMessage(GameMessageConfig.SET_LETTER_TILES, letterData);

        string levelName = _appConfig.GetLevelNameFromPackName(_currentPack.name);
        FirebaseManager.LogStickerStart(levelName,
                                        _currentPack.name,
                                        sil.answer,
                                        _currentInProgress.playCount.ToString());

        // The tutorial-begin event is logged only for a player who has neither seen the tutorial
        // nor completed any sticker.
        if (!_appConfig.playerProfile.hasSeenTutorial && _appConfig.playerProfile.overallCompletedStickers == 0)
        {
            FirebaseManager.LogTutorialBegin();
        }

        if (_currentSilhouwhatIndex == 0)
        {
            FirebaseManager.LogCategoryStart(_currentPack.name, levelName);
        }
    }

    /// <summary>
    /// Handles each shot from the paint gun. When isResuming is false, the shot's balls and click
    /// point are recorded in the sticker's in-progress entry and saved; when it is true, saving and
    /// analytics are skipped. In both cases the views get the gun's used list, depletion is logged,
    /// and the first shot moves play out of the first-action wait.
    /// </summary>
    protected void OnPaintFired(List<string> usedBalls, ClickPointJSON clickPoint, bool isResuming = false)
    {
        if (!isResuming)
        {
            // Events sent while the tutorial has not been seen carry the type "gameplay_tutorial"
            // so they can be told apart from normal play.
            string eventType = "gameplay";
            if (!_appConfig.playerProfile.hasSeenTutorial)
            {
                eventType += "_tutorial";
            }

            SendMessage(GameMessageConfig.ANALYTICS_GAMEPLAY_EVENT,
                        new Anal.EventData(eventType,
                                            "paintballs_used",
                                            _currentPack.silhouwhats[_currentSilhouwhatIndex].answer,
                                            _paintGun.numUsedPaintballs.ToString()));

            InProgressJSON inProgressJSON = GetCurrentInProgressData(GetCurrentSilhouwhat());
            // The whole used list replaces the stored one, but the click point is appended, so the
            // clicks build up one per shot.
            inProgressJSON.usedBalls = usedBalls;
            inProgressJSON.clickPoints.Add(clickPoint);
            
            SendMessage(GameMessageConfig.SAVE_PLAYER_PROFILE, null);
        }

        // A copy is sent, so views that keep the list do not see later changes the gun makes to
        // its own list.
        List<string> newRemainingPaintballs = new List<string>(_paintGun.usedPaintballsList);
        SendMessage(GameMessageConfig.USED_PAINTBALLS, newRemainingPaintballs);

        // Equality fires the depletion log once, on the shot that uses the last paintball.
        if (_paintGun.numUsedPaintballs == _paintGun.numMaxPaintballs)
        {
            string levelName = _appConfig.GetLevelNameFromPackName(_currentPack.name);
            FirebaseManager.LogPaintballsDepleted(levelName,
                                                  _currentPack.name,
                                                  _currentPack.silhouwhats[_currentSilhouwhatIndex].answer);
        }

        // A list of exactly one used ball marks the first shot of the sticker. That shot moves
        // GAME_WAIT_FOR_FIRST_USER_ACTION to GAME_WAIT_FOR_USER_ACTION, which is also the state in
        // which letter progress starts to be saved.
        if (usedBalls.Count == 1)
        {
            _stateMachine.ChangeState(GameState.GAME_WAIT_FOR_USER_ACTION);
            SendMessage(GameMessageConfig.GAME_WAIT_FOR_USER_ACTION, null);
        }
    }

    protected void OnFirePaintball(object data)
    {
        // The message data must be a boxed Vector3; any other type throws InvalidCastException
        // when unboxed.
        Vector3 position = (Vector3)data;
        _paintGun.FireAtPosition(position);
    }

    /// <summary>
    /// The first step of loading: it builds the state machine and then asks for the initial views,
    /// whose reply continues in OnInitialViewsCreated.
    /// </summary>
    protected void OnApplicationStart(object data)
    {
        SetupStateMachine();
        _stateMachine.SetInitialState(GameState.APP_LOAD);

        SendMessage(GameMessageConfig.CREATE_INITIAL_VIEWS, null);
    }

    protected void OnInitialViewsCreated(object data)
    {
        Debug.Log("LOADING CONFIG");
        SendMessage(GameMessageConfig.LOAD_CONFIG, null);
    }

    /// <summary>
    /// The counter decides how many replies ServiceLoadComplete waits for. With a connection it is
    /// 3: one game-services reply (ready or login failed), the ads reply and the asset load.
    /// Without one it is 1, but OnAssetsLoaded skips the countdown in that case and goes straight
    /// to the main views.
    /// </summary>
    protected void OnConfigLoaded(object data)
    {
        _servicesPendingCompletion = 1;

        if (_isConnectedToInternet)
        {
            _servicesPendingCompletion = 3;

            Debug.Log("INITIALIZING GAME SERVICES");
            SendMessage(GameMessageConfig.START_GAME_SERVICES, null);

            Debug.Log("INITIALIZING ADS");
            SendMessage(GameMessageConfig.ADS_START_INIT, null);
        }

        // Assets load whether or not there is a connection; their completion is handled in
        // OnAssetsLoaded.
        Debug.Log("LOADING ASSETS");
        SendMessage(GameMessageConfig.LOAD_ASSETS, null);
    }

    /// <summary>
    /// Counts as one finished service; the login-failed handler counts for the same slot, so only
    /// one of the two should arrive.
    /// </summary>
    protected void OnGameServicesReady(object data)
    {
        Debug.Log("GameController - GAME SERVICES READY");
        ServiceLoadComplete();
    }

    protected void OnGameServicesLoginFailed(object data)
    {
        Debug.Log("GameController - GAME SERVICES LOGIN FAILED");
        ServiceLoadComplete();
    }

    protected void OnAdsInitialized(object data)
    {
        Debug.Log("GameController - ADS_INIT_COMPLETE");
        ServiceLoadComplete();
    }

    /// <summary>
    /// Offline, the whole sign-in and profile sync is skipped and the main views are requested
    /// straight away.
    /// </summary>
    protected void OnAssetsLoaded(object data)
    {
        Debug.Log("GameController - ASSETS_LOADED");
        if (!_isConnectedToInternet)
        {
            Debug.Log("GameController - NO INTERNET CONNECTION DETECTED, SKIPPING FB+ARGO");
            SendMessage(GameMessageConfig.CREATE_MAIN_VIEWS, null);
            return;
        }

        ServiceLoadComplete();
    }

    /// <summary>
    /// GAME_SERVICES_READY, GAME_SERVICES_LOGIN_FAILED, ADS_INIT_COMPLETE and the online asset load
    /// each count down once.
    /// A failed login still lets loading continue.
    /// </summary>
    private void ServiceLoadComplete()
    {
        // The guard keeps the counter from going below zero if extra replies arrive after it has
        // reached zero.
        if(_servicesPendingCompletion > 0)
        {
            _servicesPendingCompletion--;
            Debug.Log("GameController - SERVICE READY, " + _servicesPendingCompletion + " SERVICES PENDING");
        }

        // This test is outside the guard, so a reply that arrives after the counter has reached
        // zero sends CHECK_ASYNC_INIT_STATE again.
        if(_servicesPendingCompletion == 0)
        {
            Debug.Log("GameController - SERVICES LOADING DONE. NOW ON TO FB+ARGO");
            SendMessage(GameMessageConfig.CHECK_ASYNC_INIT_STATE, null);
        }
    }

    /// <summary>
    /// The data, when present, is a string array of names of components that failed to start. An
    /// "ARGO" entry skips the user sync and goes straight to the main views. Otherwise the sync
    /// uses the Facebook user when an access token exists and the anonymous user when it does not.
    /// </summary>
    protected void OnAsyncComponentsContinue(object data)
    {
        if (data != null)
        {
            string[] errors = (string[])data;
            for (int i = 0; i < errors.Length; i++)
            {
                string sError = errors[i];
                if (sError == "ARGO")
                {
                    SendMessage(GameMessageConfig.CREATE_MAIN_VIEWS, null);
                    return;
                }
            }
        }

        if (_pluginContainer.fbObj.currentAccessToken != null)
        {
            SendMessage(GameMessageConfig.ARGO_SYNC_FB_USER, null);
        }
        else
        {
            SendMessage(GameMessageConfig.ARGO_SYNC_ANON_USER, null);
        }
    }

    /// <summary>
    /// The next four handlers chain login checks and sync requests. A Facebook check that passes
    /// syncs that user and one that fails syncs an anonymous user, and a finished authentication
    /// then asks for the game config.
    /// </summary>
    protected void OnFBLoginRequested(object data)
    {
        SendMessage(GameMessageConfig.FB_LOGIN_CHECK, null);
    }

    protected void OnFBLoginCheckTrue(object data)
    {
        SendMessage(GameMessageConfig.ARGO_SYNC_FB_USER, null);
    }

    protected void OnFBLoginCheckFalse(object data)
    {
        SendMessage(GameMessageConfig.ARGO_SYNC_ANON_USER, null);
    }

    protected void OnArgoUserAuthComplete(object data)
    {
        SendMessage(GameMessageConfig.ARGO_LOAD_GAME_CONFIG, null);
    }

    /// <summary>
    /// Failure and success lead to the same next step, so a missing remote game config does not
    /// stop loading.
    /// </summary>
    protected void OnAWSGameConfFailure(object data)
    {
        SendMessage(GameMessageConfig.ARGO_LOAD_PLAYER_PROFILE, null);
    }

    protected void OnAWSGameConfSuccess(object data)
    {
        SendMessage(GameMessageConfig.ARGO_LOAD_PLAYER_PROFILE, null);
    }

    /// <summary>
    /// Likewise, the main views are created whether or not the player profile loaded.
    /// </summary>
    protected void OnAWSPlayerProfFailure(object data)
    {
        SendMessage(GameMessageConfig.CREATE_MAIN_VIEWS, null);
    }

    protected void OnAWSPlayerProfSuccess(object data)
    {
        SendMessage(GameMessageConfig.CREATE_MAIN_VIEWS, null);
    }

    /// <summary>
    /// Each main view controller sends one MAIN_VIEWS_CREATED; the menu opens only on the message
    /// that brings the count to exactly _viewControllerCount.
    /// </summary>
    protected void OnViewsCreated(object data)
    {
        _viewControllerLoadedCount++;

        if (_viewControllerLoadedCount == _viewControllerCount)
        {
            if (_isConnectedToInternet)
            {
                SendMessage(GameMessageConfig.INITIALIZE_PURCHASING, null);
            }

            SendMessage(GameMessageConfig.APP_LOAD_COMPLETE, null);

            _stateMachine.ChangeState(GameState.MENU);

            // The menu is told the user is signed in only when there is a connection and the Argo
            // plugin reports authentication.
            bool userIsAuthenticated = _isConnectedToInternet && _pluginContainer.argo.IsAuthenticatedWithArgo;
            SendMessage(GameMessageConfig.MENU_ENTER, userIsAuthenticated);

            SendMessage(GameMessageConfig.ARGO_SAVE_PLAYER_PROFILE, null);
        }
    }

    /// <summary>
    /// Starts or restarts a pack. Null data keeps the pack from the previous start, which lets
    /// GAME_END go back to GAME_START with the same pack. A pack with saved progress is reordered
    /// so that the next sticker to play comes at the returned index.
    /// </summary>
    protected void OnGameStartMessage(object data)
    {
        UnsubscribeFromLoadMessages();

        if (data != null)
        {
            _gsData = (GameStartData)data;
            string packName = _gsData.packName;
            _currentPack = _packManager.GetValue(packName);
        }

        if (_currentPack == null)
        {
            // Thrown only when no pack was ever chosen, or the named pack is not in the pack
            // manager.
            throw new Exception("Game Error - No pack selected, cannot start game");
        }

        _stateMachine.ChangeState(GameState.GAME_START);

        _paintGun.gameObject.SetActive(true);
        _paintGun.particles.gameObject.SetActive(true);
        _paintGun.particleSplat.gameObject.SetActive(true);
        _silhouwhatSprite.gameObject.SetActive(true);

        PackCompletionJSON packJSON = _appConfig.GetCompletionJSONFromPackName(_currentPack.name);
        // This saved index is used as it is only when the pack has no progress entries; otherwise
        // OrderPackByCompletion replaces it.
        _currentSilhouwhatIndex = packJSON.currentSilhouwhatIndex;

        // After a celebration, re-rank remaining silhouwhats in pack. Re-order based on play count,
        //  i.e. sils that are canned answers appear lower than newer sils
        if (packJSON.silhouwhatProgress.Count > 0)
        {
            List<Silhouwhat> orderedSils;
            _currentSilhouwhatIndex = OrderPackByCompletion(_currentPack.silhouwhats, packJSON.silhouwhatProgress, out orderedSils);
            _currentPack.silhouwhats = orderedSils;
        }

        // If the index is already past the end of the pack or past packSilhouwhatLimit, no sticker
        // starts, and the state stays GAME_START until another message moves it.
        if (_currentSilhouwhatIndex < _currentPack.silhouwhats.Count
            && _currentSilhouwhatIndex < _appConfig.gameConfig.balancingSettings.packSilhouwhatLimit)
        {
            StartNewSilhouwhat();
        }
    }

    /// <summary>
    /// Pause and resume only switch the paint gun off and on; neither handler changes the state
    /// machine.
    /// </summary>
    protected void OnGamePause(object data)
    {
        _paintGun.SetActive(false);
    }

    protected void OnGameResume(object data)
    {
        _paintGun.SetActive(true);
    }

    /// <summary>
    /// The data must be a boxed bool telling whether the player chose to quit. The game objects are
    /// hidden, the particles cleared, the state set to MENU and offers checked. The quit analytics
    /// event is logged only when the quit was not user-initiated.
    /// </summary>
    protected void OnGameQuitToMenu(object data)
    {
        bool userInitiated = (bool)data;

        SendMessage(GameMessageConfig.ANALYTICS_GAME_STATE, "exit_to_menu");
        SendMessage(GameMessageConfig.ARGO_SAVE_PLAYER_PROFILE, null);

        _silhouwhatSprite.gameObject.SetActive(false);
        _paintGun.particles.Clear();
        _paintGun.particles.gameObject.SetActive(false);
        _paintGun.particleSplat.gameObject.SetActive(false);
        _paintGun.gameObject.SetActive(false);

        _stateMachine.ChangeState(GameState.MENU);

        HandleNBOffer();

        PlayerProfileJSON playerProfile = _appConfig.playerProfile;

        // The rate prompt is shown once per player: hasRatedGame is set and saved as soon as the
        // completed-sticker count reaches the threshold.
        if (!playerProfile.hasRatedGame
            && playerProfile.overallCompletedStickers >= _appConfig.gameConfig.balancingSettings.rateGameStickerThreshold)
        {
            playerProfile.hasRatedGame = true;
            SendMessage(GameMessageConfig.SHOW_RATE_US, null);
            SendMessage(GameMessageConfig.SAVE_PLAYER_PROFILE, null);
        }

        if (!userInitiated)
        {
            string levelName = _appConfig.GetLevelNameFromPackName(_currentPack.name);
            FirebaseManager.LogQuitToMenu(levelName,
                                          _currentPack.name,
                                          _currentPack.silhouwhats[_currentSilhouwhatIndex].answer,
                                          _currentInProgress.hintCount.ToString(),
                                          _currentInProgress.usedBalls.Count.ToString());
        }
    }

    /// <summary>
    /// Letter progress is stored only in GAME_WAIT_FOR_USER_ACTION, so nothing is saved before the
    /// first shot or while paused or in the summary.
    /// </summary>
    protected void OnSaveCurrentGameProgress(object data)
    {
        if (_stateMachine.currentState != GameState.GAME_WAIT_FOR_USER_ACTION)
        {
            return;
        }
        
        // A payload of any type other than LetterViewData becomes null through "as" and is stored
        // as null.
        LetterViewData letterData = data as LetterViewData;

        InProgressJSON currentProgress = _appConfig.GetInProgressJSONFromPackName(_currentPack.name);
        currentProgress.letterData = letterData;

        SendMessage(GameMessageConfig.SAVE_PLAYER_PROFILE, null);
    }

    /// <summary>
    /// The data is the boxed bool reply to a currency spend. True counts a hint on the in-progress
    /// entry and saves. False logs that the player has no hints left.
    /// </summary>
    protected void OnUseHintRequest(object data)
    {
        string eventType = "gameplay";
        if (!_appConfig.playerProfile.hasSeenTutorial)
        {
            eventType += "_tutorial";
        }

        bool success = (bool)data;
        if (success)
        {
            SendMessage(GameMessageConfig.ANALYTICS_GAMEPLAY_EVENT,
                        new Anal.EventData(eventType,
                                            "hints_used",
                                            "hint_sink_" + _currentPack.silhouwhats[_currentSilhouwhatIndex].answer,
                                            "-1"));

            _appConfig.GetInProgressJSONFromPackName(_currentPack.name).hintCount++;
            SendMessage(GameMessageConfig.SAVE_PLAYER_PROFILE, null);
        }
        else
        {
            SendMessage(GameMessageConfig.ANALYTICS_GAMEPLAY_EVENT,
                        new Anal.EventData(eventType,
                                            "hints_zero",
                                            _currentPack.silhouwhats[_currentSilhouwhatIndex].answer,
                                            string.Empty));

            string levelName = _appConfig.GetLevelNameFromPackName(_currentPack.name);
            FirebaseManager.LogHintsDepleted(levelName,
                                             _currentPack.name,
                                             _currentPack.silhouwhats[_currentSilhouwhatIndex].answer);
        }
    }

    /// <summary>
    /// guessCount goes up before the guess is checked, so the logged count includes this guess. For
    /// example, a third wrong guess logs "3".
    /// </summary>
    protected void OnGuessSubmitted(object data)
    {
        _appConfig.GetInProgressJSONFromPackName(_currentPack.name).guessCount++;
        SendMessage(GameMessageConfig.SAVE_PLAYER_PROFILE, null);

        int guessesForCurrentSil = _appConfig.GetInProgressJSONFromPackName(_currentPack.name).guessCount;

        string word = (string)data;
        _letterComponent.submitGuess(word);
        bool guessStatus = _letterComponent.validateGuess();
        SendMessage(GameMessageConfig.GUESS_RESULT, guessStatus);

        // A correct guess stops and clears the paint gun. The state does not change here but waits
        // for CORRECT_GUESS_ANIMATION_COMPLETE.
        if (guessStatus) //CORRECT!
        {
            _paintGun.SetActive(false);
            _paintGun.ClearPaint();
            SendMessage(GameMessageConfig.ANALYTICS_GAME_STATE, "correct_guess");
        }
        else
        {
            string eventType = "gameplay";
            if (!_appConfig.playerProfile.hasSeenTutorial)
            {
                eventType += "_tutorial";
            }

            SendMessage(GameMessageConfig.ANALYTICS_GAMEPLAY_EVENT,
                        new Anal.EventData(eventType,
                                "incorrect_guesses",
                                _currentPack.silhouwhats[_currentSilhouwhatIndex].answer,
                                guessesForCurrentSil.ToString()));
        }
    }

    /// <summary>
    /// Moves to GAME_SUMMARY only after the correct-guess animation, then sends the summary built
    /// from the current index and the gun's remaining balls.
    /// </summary>
    protected void OnCorrectGuessAnimationComplete(object data)
    {
        _stateMachine.ChangeState(GameState.GAME_SUMMARY);
        GameSummary summary = GetCurrentSummary();
        SendMessage(GameMessageConfig.GAME_SHOW_SUMMARY, summary);
    }

    protected void OnPaintBallSelected(object data)
    {
        string selectedPaintballId = (string)data;
        _paintGun.currentSelected = selectedPaintballId;
    }

    /// <summary>
    /// Ends the current sticker. SetCompletion records the score and removes the in-progress entry
    /// before the index advances, so it still refers to the finished sticker. The advanced index is
    /// then stored in the pack's completion entry.
    /// </summary>
    protected void OnSilhouwhatFinished(object data)
    {
        _stateMachine.ChangeState(GameState.GAME_FINISH_SILHOUWHAT);

        SetCompletion();

        _currentSilhouwhatIndex++;

        PackCompletionJSON packCompletionJSON = _appConfig.GetCompletionJSONFromPackName(_currentPack.name);
        packCompletionJSON.currentSilhouwhatIndex = _currentSilhouwhatIndex;

        // The tutorial counts as seen after three completed stickers overall.
        if (!_appConfig.playerProfile.hasSeenTutorial && _appConfig.playerProfile.overallCompletedStickers >= 3)
        {
            _appConfig.playerProfile.hasSeenTutorial = true;
            FirebaseManager.LogTutorialComplete();
        }

        SendMessage(GameMessageConfig.SAVE_PLAYER_PROFILE, null);
        SendMessage(GameMessageConfig.ARGO_SAVE_PLAYER_PROFILE, null);
    }

    /// <summary>
    /// Scores the finished sticker by the share of paintballs left. A first pass adds a new
    /// progress entry and counts the sticker as completed. A replay raises the saved score only
    /// when it improves and adds only the difference to overallCompleteCount. Both paths log the
    /// stars gained, then drop the pack's in-progress entry.
    /// </summary>
    protected void SetCompletion()
    {
        SilhouwhatProgressJSON sil;
        PackCompletionJSON packCompletionJSON = _appConfig.GetCompletionJSONFromPackName(_currentPack.name);
        // Kept so the stars_earned event can report how much overallCompleteCount changed in this
        // call.
        int origArgoCompleteScore = (int)_appConfig.playerProfile.overallCompleteCount;

        if (!packCompletionJSON.packAlreadyCompleted)
        {
            _appConfig.playerProfile.overallCompletedStickers++;
            sil = new SilhouwhatProgressJSON();
            sil.name = _currentPack.silhouwhats[_currentSilhouwhatIndex].id;

            // Score from 0 to 3 is the remaining share times three, rounded up. For example, 5 of
            // 10 balls left gives 1.5, which rounds to 2, and 1 of 10 gives 0.3, which rounds to
            // 1.
            int completion = (int)Math.Ceiling((float)_paintGun.numRemainingPaintballs / (float)_paintGun.numMaxPaintballs * 3);
            // The stored completion is raised to at least 1, but the unraised value is what gets
            // added to overallCompleteCount below, so finishing with no balls left adds 0 to the
            // count.
            sil.completion = completion > 0 ? completion : 1;
            InProgressJSON currentInProgress = _appConfig.GetInProgressJSONFromPackName(_currentPack.name);

            sil.guesses =  currentInProgress.guessCount;
            sil.hintsUsed = currentInProgress.hintCount;
            sil.playCount = currentInProgress.playCount;

            packCompletionJSON.silhouwhatProgress.Add(sil);
            _appConfig.playerProfile.overallCompleteCount += (uint)completion;
        }
        else
        {
            // On replays, the progress entry is looked up by the name of the sticker being played,
            // because stickers are then played in shuffled order.
            sil = _appConfig.GetSilhouwhatProgressJSONFromName(_currentPack.name, GetCurrentSilhouwhat().id);

            // Scored the same way as a first completion, but a zero result is not raised to 1 on
            // this path.
            int updatedCompletion = (int)Math.Ceiling((float)_paintGun.numRemainingPaintballs / (float)_paintGun.numMaxPaintballs * 3);

            sil.playCount++;

            if (sil.completion < updatedCompletion)
            {
                // Only the improvement is added. For example, a saved score of 1 replayed to 3
                // adds 2 and stores 3.
                _appConfig.playerProfile.overallCompleteCount += (uint) (updatedCompletion - sil.completion);
                sil.completion = updatedCompletion;
            }

            sil.completion = sil.completion < updatedCompletion ? updatedCompletion : sil.completion;

            _appConfig.playerProfile.userData.totalReplays++;
        }

        int completeScoreDiff = (int)_appConfig.playerProfile.overallCompleteCount - origArgoCompleteScore;
        string eventType = "gameplay";
        if (!_appConfig.playerProfile.hasSeenTutorial)
        {
            eventType += "_tutorial";
        }

        SendMessage(GameMessageConfig.ANALYTICS_GAMEPLAY_EVENT,
                    new Anal.EventData(eventType,
                    "stars_earned",
                    _currentPack.silhouwhats[_currentSilhouwhatIndex].answer,
                    completeScoreDiff.ToString()));

        string levelName = _appConfig.GetLevelNameFromPackName(_currentPack.name);
        // The fourth logged value is 4 minus the stored completion. For example, a completion of 3
        // logs 1.
        FirebaseManager.LogStickerComplete(levelName,
                                           _currentPack.name,
                                           _currentPack.silhouwhats[_currentSilhouwhatIndex].answer,
                                           sil.completion.ToString(),
                                           sil.hintsUsed.ToString(),
                                           (4 - sil.completion).ToString(),
                                           sil.playCount.ToString());

        // The pack's in-progress entry is removed, so the next sticker starts with a fresh one.
        _appConfig.playerProfile.inProgress.Remove(_appConfig.GetInProgressJSONFromPackName(_currentPack.name));
    }

    /// <summary>
    /// Called after the summary. It starts the next sticker, or ends the pack when the index has
    /// reached either the sticker count or packSilhouwhatLimit. For example, with a limit of 10 a
    /// pack of 15 ends after 10 stickers.
    /// </summary>
    protected void OnGameContinue(object data)
    {
        if (_currentSilhouwhatIndex >= _currentPack.silhouwhats.Count
            || _currentSilhouwhatIndex >= _appConfig.gameConfig.balancingSettings.packSilhouwhatLimit)
        {
            PackCompletionJSON packCompletionJSON = _appConfig.GetCompletionJSONFromPackName(_currentPack.name);

            string levelName = _appConfig.GetLevelNameFromPackName(_currentPack.name);
            int levelCompletionReward = _gsData.levelData.completionReward;

            // The completion reward is sent only on the first time through the pack; replays end
            // with a reward of 0.
            if (!packCompletionJSON.packAlreadyCompleted)
            {
                SendMessage(GameMessageConfig.GAME_END, levelCompletionReward);
                FirebaseManager.LogEarnVirtualCurrency("category_complete", "hint", levelCompletionReward, "game_screen");
                FirebaseManager.LogCategoryComplete(_currentPack.name, levelName);
            }
            else
            {
                SendMessage(GameMessageConfig.GAME_END, 0);
            }

            // Once completed, the pack is replayed in a new shuffled order of all its sticker
            // positions, starting from 0; GetCurrentSilhouwhat and GetCurrentSummary read through
            // this order.
            packCompletionJSON.packAlreadyCompleted = true;
            packCompletionJSON.randomizedOrder = Util.ShuffleList(Util.GetIntRange(0, _currentPack.silhouwhats.Count));
            packCompletionJSON.currentSilhouwhatIndex = 0;

            // Level-complete events are logged when the config reports exactly three completed
            // packs for this level.
            if (_appConfig.GetCompletedPacksFromLevelName(levelName) == 3)
            {
                FirebaseManager.LogLevelComplete(levelName, levelCompletionReward.ToString());
                FirebaseManager.LogUnlockAchievement(_gsData.levelData.achievementCode, _gsData.levelData.levelName);
            }

            // Level achievement
            int packCompletedCount = 0;
            // Counts the level's packs found complete. Each pack name scans the profile's
            // completion entries and counts at most once. The current pack counts on the first
            // pass of the inner loop, so it is counted only when the profile has at least one
            // completion entry. Any other pack counts when a matching entry is marked completed.
            foreach (string packName in _gsData.levelData.packs)
            {
                for (int i = 0; i < _appConfig.playerProfile.packCompletion.Count; i++)
                {
                    if(packName == _currentPack.name)
                    {
                        packCompletedCount++;
                        Debug.Log("Level " + _gsData.levelData.levelName
                            + ", pack " + packName
                            + " is complete - adding to tally...");
                        break;
                    }

                    if (_appConfig.playerProfile.packCompletion[i].packName == packName
                        && _appConfig.playerProfile.packCompletion[i].packAlreadyCompleted)
                    {
                        packCompletedCount++;
                        Debug.Log("Level " + _gsData.levelData.levelName
                            + ", pack " + packName
                            + " is complete - adding to tally...");
                        break;
                    }
                }
            }

            Debug.Log("Level has " + _gsData.levelData.packs.Length
                + " packs. " + packCompletedCount + " have been completed.");

            // The achievement is reported only when every pack in the level was counted.
            if (_gsData.levelData.packs.Length == packCompletedCount)
            {
                Debug.Log("Awarding achievement for level: " + _gsData.levelData.levelName
                    + ". Acheivement code: " + _gsData.levelData.achievementCode);

                SendMessage(GameMessageConfig.REPORT_ACHIEVEMENT, _gsData.levelData.achievementCode);
            }

            _stateMachine.ChangeState(GameState.GAME_END);
        }
        else
        {
            StartNewSilhouwhat();
        }
    }

    #endregion Event Handlers

    #region Helpers

    /// <summary>
    /// Returns the pack's in-progress entry for the given sticker. A saved entry for a different
    /// sticker is removed and replaced by a new one, which is added to the profile and saved. Each
    /// pack keeps at most one in-progress entry.
    /// </summary>
    protected InProgressJSON GetCurrentInProgressData(Silhouwhat a_silhouwhat)
    {
        InProgressJSON inProgress = _appConfig.GetInProgressJSONFromPackName(_currentPack.name);
        if(inProgress != null && inProgress.currentSilhouwhatId != a_silhouwhat.id)
        {
            // Purge in progress data if reference is to a different sticker than currentSil
            _appConfig.playerProfile.inProgress.Remove(inProgress);
            inProgress = null;
        }

        if (inProgress == null)
        {

            inProgress = new InProgressJSON()
            {
                letterData = _letterComponent.getLetterViewData(),
                packName = _currentPack.name,
                currentSilhouwhatId = a_silhouwhat.id,
                usedBalls = new List<string>(),
                clickPoints = new List<ClickPointJSON>(),
                particleSeed = (uint)(UnityEngine.Random.value * 236479f),
                guessCount = 0,
                hintCount = 0,
                playCount = 1
            };

            _appConfig.playerProfile.inProgress.Add(inProgress);
            SendMessage(GameMessageConfig.SAVE_PLAYER_PROFILE, null);
        }

        return inProgress;
    }

    /// <summary>
    /// The offer is enabled only when no initial offer time has been recorded (zero), the balance
    /// is below nbOfferHintThreshold and more than 10 completion points have been earned.
    /// </summary>
    protected void HandleNBOffer()
    {
        if (_appConfig.playerProfile.NBInitialOfferTS == 0
            && _appConfig.playerProfile.balance < _appConfig.gameConfig.balancingSettings.nbOfferHintThreshold
            && _appConfig.playerProfile.overallCompleteCount > 10u)
        {
            SendMessage(GameMessageConfig.ENABLE_NB_OFFER, null);
            FirebaseManager.LogPresentOffer("level_select", "no_brainer");
        }
    }

    /// <summary>
    /// Rebuilds the paint gun from config and the saved entry. It maps each paintball id to its
    /// settings and scales the splat size. It passes copies of the used-ball and click lists, so
    /// changes the gun makes to them do not alter the saved entry.
    /// </summary>
    protected void SetupPaintGun(InProgressJSON inProgress)
    {
        Dictionary<string, PaintBallJSON> paintBallSettings = new Dictionary<string, PaintBallJSON>();

        for (int i = 0; i < _appConfig.gameConfig.paintBalls.Length; i++)
        {
            string key = _appConfig.gameConfig.paintBalls[i].id;
            PaintBallJSON value = _appConfig.gameConfig.paintBalls[i];
            // Dictionary.Add throws ArgumentException if two configured paintballs share an id.
            paintBallSettings.Add(key, value);
        }

        // 20 is the base splat size; for example, a splatScale of 1.5 gives 30.
        float splatSize = 20f * _appConfig.gameConfig.balancingSettings.splatScale;
        float screenDistortion = _appConfig.gameConfig.balancingSettings.shaderDistortion;

        List<string> copyUsedBalls = new List<string>(inProgress.usedBalls);
        List<ClickPointJSON> copyClicks = new List<ClickPointJSON>(inProgress.clickPoints);

        _paintGun.currentSelected = string.Empty;
        _paintGun.SetActive(true);
        _paintGun.InitParticleGun(paintBallSettings, copyUsedBalls, copyClicks, splatSize, inProgress.particleSeed, screenDistortion);
    }

    /// <summary>
    /// Before the pack is completed, the index points straight into the sticker list. After that it
    /// goes through randomizedOrder, so index 0 may name any sticker.
    /// </summary>
    protected Silhouwhat GetCurrentSilhouwhat()
    {
        int sil_index = _currentSilhouwhatIndex;
        PackCompletionJSON packCompletionJSON = _appConfig.GetCompletionJSONFromPackName(_currentPack.name);

        if (packCompletionJSON.packAlreadyCompleted)
        {
            sil_index = packCompletionJSON.randomizedOrder[_currentSilhouwhatIndex];
        }

        Silhouwhat newSil = _currentPack.silhouwhats[sil_index];
        
        return newSil;
    }

    /// <summary>
    /// Runs one sticker's set-up in order. Entering GAME_NEW_SILHOUWHAT comes first because
    /// SetupPaintGun, last, reads _currentInProgress, which OnNewSilhouwhat assigns;
    /// OnNewSilhouwhat is the callback registered for that state.
    /// </summary>
    protected void StartNewSilhouwhat()
    {
        _stateMachine.ChangeState(GameState.GAME_NEW_SILHOUWHAT);

        GameSummary summary = GetCurrentSummary();
        SendMessage(GameMessageConfig.GAME_NEW_SILHOUWHAT, summary);

        // Share of the pack already played. For example, index 3 in a pack of 12 gives 0.25.
        float currentCategoryProgress = (float)_currentSilhouwhatIndex / (float)_currentPack.silhouwhats.Count;
        SendMessage(GameMessageConfig.UPDATE_CATEGORY_PROGRESS, currentCategoryProgress);

        _stateMachine.ChangeState(GameState.GAME_WAIT_FOR_FIRST_USER_ACTION);

        SendMessage(GameMessageConfig.GAME_WAIT_FOR_FIRST_USER_ACTION, _currentPack);

        SetupPaintGun(_currentInProgress);
    }

    /// <summary>
    /// Uses the same index mapping as GetCurrentSilhouwhat, so the summary's silhouwhatIndex
    /// matches the sticker being played.
    /// </summary>
    protected GameSummary GetCurrentSummary()
    {
        int sil_index = _currentSilhouwhatIndex;
        PackCompletionJSON packCompletionJSON = _appConfig.GetCompletionJSONFromPackName(_currentPack.name);

        if (packCompletionJSON.packAlreadyCompleted)
        {
            sil_index = packCompletionJSON.randomizedOrder[_currentSilhouwhatIndex];
        }

        GameSummary summary = new GameSummary()
        {
            packName = _currentPack.name,
            silhouwhatIndex = sil_index,
            remainingBalls = _paintGun.paintballData
        };
        
        return summary;
    }

    /// <summary>
    /// Returns the sticker list reordered by saved play count, highest first, with stickers that
    /// have no progress appended in their original order. The returned value is where play should
    /// resume. With no progress entries at all, the list is returned unchanged with index 0.
    /// </summary>
    protected int OrderPackByCompletion(List<Silhouwhat> a_silhouwhats, List<SilhouwhatProgressJSON> a_silhouwhatProgressList, out List<Silhouwhat> a_orderedSilhouwhatsOut)
    {
        // The two lists split the pack between stickers that have a progress entry with a matching
        // name and those that do not.
        List<Silhouwhat> silsWithProgress = a_silhouwhats.Where(a_silhouwhat => a_silhouwhatProgressList.Any(a_progress => a_progress.name == a_silhouwhat.id)).ToList();
        List<Silhouwhat> silsWithOutProgress = a_silhouwhats.Where(a_silhouwhat => a_silhouwhatProgressList.All(a_progress => a_progress.name != a_silhouwhat.id)).ToList();

        // Order by play count of sils that have progress. Tack on ones without progress at end
        List<Silhouwhat> orderedSils;
        if (silsWithProgress.Count > 0)
        {
            // OrderByDescending is stable, so stickers with equal play counts keep their pack
            // order.
            orderedSils = silsWithProgress.OrderByDescending(a_silhouwhat => a_silhouwhatProgressList.First(a_progress => a_progress.name == a_silhouwhat.id).playCount).ToList();

            if (silsWithOutProgress.Count > 0) {
                orderedSils.AddRange(silsWithOutProgress);
            }
        }
        else
        {
            a_orderedSilhouwhatsOut = a_silhouwhats;
            return 0;
        }

        // Find where next sil to be played begins in ranked list
        int highestPlayCount = a_silhouwhatProgressList.First(a_progress => a_progress.name == orderedSils[0].id).playCount;
        // Resume index is the number of stickers tied at the top play count. For example, with A
        // and B at 2, C at 1 and D unplayed, the order is A, B, C, D and play resumes at 2, which
        // is C. When every sticker in the pack ties, it starts again at 0.
        int numWithHighestPlayCount = silsWithProgress.Select(a_sil => a_silhouwhatProgressList.First(a_progress => a_progress.name == a_sil.id).playCount)
                                                       .Count(a_count => a_count == highestPlayCount);
        int currentSilIndex = numWithHighestPlayCount == a_silhouwhats.Count ? 0 : numWithHighestPlayCount;

        a_orderedSilhouwhatsOut = orderedSils;
        return currentSilIndex;
    }

    #endregion Helpers
}
