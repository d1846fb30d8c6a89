/*
 * Routes game service requests arriving as messages (sign-in, sign-out, sign-in toggle,
 * achievement report and achievement list) to the _services wrapper. The wrapper's login events
 * are turned back into messages. Most actions also send an analytics event whose action name is
 * _serviceName plus a suffix, for example "google_play_report_achievement".
 */
using UnityEngine;
using System;
using UnityEngine.SocialPlatforms;

public class GameServicesController : AbstractMessenger
{
    /// <summary>
    /// Prefix for every analytics action name sent from this class. It is set once in the
    /// constructor.
    /// </summary>
    private string _serviceName;
    
    protected GPGameServices _services;

    protected AppConfig _appConfig;

    public GameServicesController(MessageManager messageManager, AppConfig appConfig) : base(messageManager)
    {
        _appConfig = appConfig;

        AddMessageSubscriptions();

        _services = new GPGameServices();
        _serviceName = "google_play";
        // Login results arrive as events after SignIn, not as return values. These two handlers
        // turn them into messages.
        _services.LogInComplete += new GPGameServices.GameServiceAction(OnLoginComplete);
        _services.LogInFailed += new GPGameServices.GameServiceAction(OnLoginFailed);
    }

    protected void AddMessageSubscriptions()
    {
        Subscribe(GameMessageConfig.START_GAME_SERVICES, new MessageHandler(OnStartGameServices));
        Subscribe(GameMessageConfig.REPORT_ACHIEVEMENT, new MessageHandler(OnReportAchievement));
        Subscribe(GameMessageConfig.SHOW_ACHIEVEMENTS, new MessageHandler(OnShowAchievements));
        Subscribe(GameMessageConfig.GAME_SERVICES_LOGOUT, new MessageHandler(OnLogoutGameServices));
        Subscribe(GameMessageConfig.GAME_SERVICES_LOGIN_TOGGLE, new MessageHandler(OnToggleGameServices));
    }

    protected void OnReportAchievement(System.Object data)
    {
        // The payload must be the achievement ID as a string. A payload of any other type throws
        // InvalidCastException here.
        string achievementID = (string)data;

        SendMessage(GameMessageConfig.ANALYTICS_GAMEPLAY_EVENT, new Anal.EventData("title_screen", _serviceName +"_report_achievement", achievementID, string.Empty));

        // Progress is always 100.0f, so this message can't report partial progress on an
        // achievement.
        _services.ReportAchievement(achievementID, 100.0f);
    }

    protected void OnShowAchievements(System.Object data)
    {
        SendMessage(GameMessageConfig.ANALYTICS_GAMEPLAY_EVENT, new Anal.EventData("title_screen", _serviceName + "_show_achievements", string.Empty, string.Empty));
        
        _services.ShowAchievements();
    }

    protected void OnStartGameServices(System.Object data)
    {
        _services.SignIn();
    }

    protected void OnLogoutGameServices(System.Object data)
    {
        _services.SignOut();

        SendMessage(GameMessageConfig.ANALYTICS_GAMEPLAY_EVENT, new Anal.EventData("title_screen", _serviceName + "_logout", "logout", string.Empty));
    }

    protected void OnToggleGameServices(System.Object data)
    {
        // The choice comes from Unity's Social local user, not from any state kept here. The
        // toggle therefore follows whatever sign-in state the platform reports at that moment.
        if (UnityEngine.Social.localUser.authenticated)
        {
            _services.SignOut();
        }
        else
        {
            _services.SignIn();
        }
    }

    protected void OnLoginComplete()
    {
        // GAME_SERVICES_READY goes out before the analytics event, so listeners react to the login
        // before it is logged.
        SendMessage(GameMessageConfig.GAME_SERVICES_READY, null);

        SendMessage(GameMessageConfig.ANALYTICS_GAMEPLAY_EVENT, new Anal.EventData("title_screen", _serviceName + "_login_success", "login", string.Empty));
    }

    protected void OnLoginFailed()
    {
        SendMessage(GameMessageConfig.GAME_SERVICES_LOGIN_FAILED, null);

        SendMessage(GameMessageConfig.ANALYTICS_GAMEPLAY_EVENT, new Anal.EventData("title_screen", _serviceName + "_login_failed", "login", string.Empty));
    }
}
