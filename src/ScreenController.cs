using UnityEngine;

/// <summary>
/// Builds and switches the full-screen views. lastScreen stays empty until a screen change is
/// recorded.
/// </summary>
public class ScreenController : AbstractViewController
{
    public string lastScreen = string.Empty;

    protected AppConfig _appConfig;
    protected PackManager _packManager;
    protected SpriteManager _spriteManager;
    protected TextManager _textManager;

    public ScreenController(MessageManager messageManager, AppConfig appConfig, PackManager packManager, SpriteManager spriteManager,
                            TextManager textManager, GameObject canvasParent, string viewsPath) : base(messageManager, canvasParent, viewsPath)
    {
        _appConfig = appConfig;
        _packManager = packManager;
        _spriteManager = spriteManager;
        _textManager = textManager;
    }

    protected override void AddViewListeners()
    {
    }
}
