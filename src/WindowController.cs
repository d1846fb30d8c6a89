using UnityEngine;

/// <summary>
/// Builds and shows the popup windows and the debug console.
/// </summary>
public class WindowController : AbstractViewController
{
    protected static readonly string[] WINDOWS = { };

    protected PackManager _packManager;
    protected SpriteManager _spriteManager;
    protected AppConfig _appConfig;
    protected GameObject _console;
    protected PluginContainer _pluginContainer;
    protected bool _viewsCreated;

    public WindowController(MessageManager messageManager, PackManager packManager, SpriteManager spriteManager, GameObject canvasParent,
                            string viewsPath, AppConfig appConfig, GameObject console, PluginContainer pluginContainer) : base(messageManager, canvasParent, viewsPath)
    {
        _packManager = packManager;
        _spriteManager = spriteManager;
        _appConfig = appConfig;
        _console = console;
        _pluginContainer = pluginContainer;

        AddMessageSubscriptions();
    }

    protected void AddMessageSubscriptions()
    {
        Subscribe(GameMessageConfig.CREATE_MAIN_VIEWS, OnCreateViews);
    }

    protected override void AddViewListeners()
    {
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
        AddViewListeners();
        SendMessage(GameMessageConfig.MAIN_VIEWS_CREATED, null);
    }
}
