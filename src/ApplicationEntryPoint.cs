/*
 * Boots the app from one scene object: Start builds the shared managers, constructs every
 * controller with them and with inspector-assigned scene objects, then broadcasts APP_START
 * through the MessageManager. Controllers receive the same MessageManager, AppConfig and manager
 * instances and no references to each other, so shared state lives in those objects and
 * coordination goes through messages. Internet reachability is sampled once at startup and passed
 * to the controllers that take it. Update turns the Escape key into a BACK_BUTTON_PRESSED message.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;


public class ApplicationEntryPoint : MonoBehaviour
{

    #region -SCREENS---------------------------------
    /// <summary>
    /// Each parent and views path pair below is handed to its controller once in InitControllers,
    /// so reassigning these fields after Start has no effect on the controllers.
    /// </summary>
    [Header("SCREENS")]
    public GameObject screenParent;
    public string screenViewsPath;
    #endregion

    #region -WINDOWS---------------------------------
    [Header("WINDOWS")]
    public GameObject windowParent;
    public string windowViewsPath;
	#endregion

	#region -HUD---------------------------------
	[Header("HUD")]
	public GameObject HUDParent;
	public string HUDViewsPath;
	#endregion

	#region -TRANSITIONS---------------------------------
	[Header("TRANSITIONS")]
    public GameObject transitionParent;
    public string transitionViewsPath;
    #endregion

    #region -GAME OBJECTS---------------------------------
    [Header("GAME OBJECTS")]
    public ParticleGun particleGun;
    public TintedSprite silhouwhatSprite;
    public GestureComponent gestureComponent;
    public GameObject console;
    #endregion

    #region -AUDIO---------------------------------------
    [Header("AUDIO")]
    public AudioMixer mixer;
    public MusicAudioSource musicSource;
    public SFXAudioSource sfxSource;
    #endregion

    #region -PLUGINS--------------------
    [Header("PLUGINS")]
    public PluginContainer pluginContainer;
    #endregion

    // CONTROLLERS
    private ScreenController _screenController;
    private HUDController _hudController;
	private WindowController _windowController;
	private GameController _gameController;
	private LoadController _loadController;
	private InitResponseController _initResponseController;
	private GestureController _gestureController;
	private GameServicesController _gameServicesController;
	private AdController _adController;
	private AnalyticsController _analyticsController;
	private PurchaseController _purchaseController;
	private CurrencyController _currencyController;
    private AudioController _audioController;
    private ExternalWebViewController _webViewController;

    private TransitionController _transitionController;

    // Utility objects
    private MessageManager _messageManager;
	private AppConfig _appConfig;
	private PackManager _packManager;
	private SpriteManager _spriteManager;
	private TextManager _textmanager;
    private AudioManager _audioManager;

    /// <summary>
    /// Stays false unless reachability at startup reports anything other than NotReachable; it is
    /// never refreshed afterwards.
    /// </summary>
    private bool _isConnectedToInternet = false;

    void Start()
	{
		// Dependencies come first because every controller constructor takes the managers created
		// there, and InitControllers reads _isConnectedToInternet.
		InitDependencies();
		InitControllers();

		// Call this after controllers have been instantiated
		_messageManager.Send(GameMessageConfig.APP_START, null);
	}

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            // While lastScreen is empty, Escape is ignored and no back message is sent.
            if(_screenController.lastScreen != string.Empty)
            {
                _messageManager.Send(GameMessageConfig.BACK_BUTTON_PRESSED, null);
            }
        }
    }

	private void OnDestroy()
	{
	}

	#region -INITS------------------------------------------
	private void InitDependencies()
	{
		// The MessageManager is built from the full GameMessageConfig message list and must exist
		// before any controller, since each constructor takes it.
		_messageManager = new MessageManager(AbstractMessageConfig<GameMessageConfig>.GetMessages());
		_appConfig = new AppConfig();
		_packManager = new PackManager();
		_spriteManager = new SpriteManager();
		_textmanager = new TextManager();
        _audioManager = new AudioManager();

        // Unity's reachability only reports whether a network route is available, not whether a
        // request will succeed.
        if(Application.internetReachability != NetworkReachability.NotReachable)
        {
            _isConnectedToInternet = true;
        }

        Debug.Log("<color=aqua>INTERNET CONNECTION: "+_isConnectedToInternet+"</color>");
	}

	private void InitControllers()
	{
        // Controllers are built in this order without references to one another; all coordination
        // passes through the shared MessageManager.
        _gameController = new GameController(
                            _messageManager,
		                    _packManager, 
                            _spriteManager,
                            _appConfig,
		                    particleGun,
                            silhouwhatSprite,
                            pluginContainer,
                            _isConnectedToInternet);
		_windowController = new WindowController(_messageManager,
                                                 _packManager,
                                                 _spriteManager,
		                                         windowParent, 
		                                         windowViewsPath,
                                                 _appConfig,
                                                 console,
                                                 pluginContainer);
        _hudController = new HUDController(
                                            _messageManager,
                                            _textmanager,
                                            HUDParent,
                                            HUDViewsPath,
                                            _appConfig
                                            );
		_screenController = new ScreenController(
		                                         _messageManager,
                                                 _appConfig,
                                                 _packManager,
		                                         _spriteManager,
		                                         _textmanager,
		                                         screenParent, 
		                                         screenViewsPath
		                                         );
        _transitionController = new TransitionController(
            _messageManager,
            transitionViewsPath,
            transitionParent);
		_loadController = new LoadController(_messageManager,
                                             _appConfig,
		                                     _packManager, 
		                                     _spriteManager,
		                                     _textmanager,
                                             _audioManager,
                                             pluginContainer,
                                             _isConnectedToInternet);
        _gestureController = new GestureController(_messageManager,
                                                   gestureComponent);
        _gameServicesController = new GameServicesController(_messageManager,
                                                             _appConfig);
        _purchaseController = new PurchaseController(_messageManager,
                                                    _appConfig,
                                                    pluginContainer.argo);
        _currencyController = new CurrencyController(_messageManager,
                                                    _appConfig);
        _audioController = new AudioController(
            _messageManager,
            _appConfig,
            _audioManager,
            mixer,
            musicSource,
            sfxSource);
        _adController = new AdController(_messageManager, 
                                        _appConfig,
                                        _isConnectedToInternet);
        _analyticsController = new AnalyticsController(_messageManager,
                                                       pluginContainer);

        // InitResponseController is only created when online, so offline the field stays null.
        if(_isConnectedToInternet)
        {
		    _initResponseController = new InitResponseController(_messageManager,
                                                             _appConfig,
                                                             pluginContainer);
        }
        // Built regardless of connectivity, after the online-only controller.
        _webViewController = new ExternalWebViewController(_messageManager,
                                                            _appConfig);
	}
    #endregion
}
