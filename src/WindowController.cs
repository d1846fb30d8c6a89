using UnityEngine;

/// <summary>
/// Builds and shows the popup windows and the debug console.
/// </summary>
public class WindowController : AbstractViewController
{
    protected PackManager _packManager;
    protected SpriteManager _spriteManager;
    protected AppConfig _appConfig;
    protected GameObject _console;
    protected PluginContainer _pluginContainer;

    public WindowController(MessageManager messageManager, PackManager packManager, SpriteManager spriteManager, GameObject canvasParent,
                            string viewsPath, AppConfig appConfig, GameObject console, PluginContainer pluginContainer) : base(messageManager, canvasParent, viewsPath)
    {
        _packManager = packManager;
        _spriteManager = spriteManager;
        _appConfig = appConfig;
        _console = console;
        _pluginContainer = pluginContainer;
    }

    protected override void AddViewListeners()
    {
    }
}
