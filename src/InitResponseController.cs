/*
 * Waits for two asynchronous plugin startups: Argo, which reports ready or unavailable, and the
 * Facebook object, which reports login availability. A CHECK_ASYNC_INIT_STATE poll is answered
 * with ASYNC_INIT_STATE_CONTINUE once both have reported. Poll and reports can arrive in either
 * order. A poll after both reports is answered at once; otherwise _sendWaitingFinishedMessage is
 * set and the last report sends the answer. The payload is an array of the components that
 * reported unusable, or null if none did.
 */
using System;

public class InitResponseController : AbstractMessenger
{
    protected AppConfig _appConfig;

    protected PluginContainer _pluginContainer;

    private bool _sendWaitingFinishedMessage;

    private System.Collections.Generic.List<string> _unusableComponents;

    /// <summary>
    /// Counts the components still outstanding. Each conclusion lowers it by one, and it never goes
    /// below zero.
    /// </summary>
    private int _waitForComponents = 2;
    
    public InitResponseController(MessageManager messageManager, AppConfig config, PluginContainer pluginContainer) : base(messageManager)
    {
        _unusableComponents = new System.Collections.Generic.List<string>();
        _appConfig = config;
        _pluginContainer = pluginContainer;

        AddMessageSubscriptions();

        AddArgoInitListeners();
        AddFBInitListeners();
    }

    protected void AddMessageSubscriptions()
    {
        Subscribe(GameMessageConfig.CHECK_ASYNC_INIT_STATE, new MessageHandler(OnPollAsyncStates));
    }

    protected void OnPollAsyncStates(System.Object data)
    {
        if (_waitForComponents == 0)
        {
            if (_unusableComponents.Count > 0)
            {
                SendMessage(GameMessageConfig.ASYNC_INIT_STATE_CONTINUE, _unusableComponents.ToArray());
            }
            else
            {
                SendMessage(GameMessageConfig.ASYNC_INIT_STATE_CONTINUE, null);
            }
        }
        else
        {
            // Example: the poll arrives first, then Argo reports unavailable (count 1, list
            // [ARGO]), then Facebook reports available (count 0). That last call sends
            // ASYNC_INIT_STATE_CONTINUE with ["ARGO"].
            _sendWaitingFinishedMessage = true;
        }
    }
    
    private void OnAsyncComponentStatusConclusion()
    {
        if (_waitForComponents > 0)
        {
            _waitForComponents--;
        }

        if (_waitForComponents == 0 && _sendWaitingFinishedMessage)
        {
            if (_unusableComponents.Count > 0)
            {
                SendMessage(GameMessageConfig.ASYNC_INIT_STATE_CONTINUE, _unusableComponents.ToArray());
            }
            else
            {
                SendMessage(GameMessageConfig.ASYNC_INIT_STATE_CONTINUE, null);
            }
        }
    }

    protected void OnArgoReady()
    {
        // Both Argo events are unsubscribed before counting, so a later ready or unavailable
        // signal can't count Argo a second time.
        RemoveArgoInitListeners();
        UnityEngine.Debug.Log("InitResponseController - ARGO SIGNALS THAT ITS READY");
        OnAsyncComponentStatusConclusion();
    }

    protected void OnArgoUnavailable()
    {
        RemoveArgoInitListeners();
        UnityEngine.Debug.Log("InitResponseController - ARGO SIGNALS THAT ITS NOT AVAILABLE");
        _unusableComponents.Add("ARGO");
        OnAsyncComponentStatusConclusion();
    }

    protected void OnFBLoginAvailable()
    {
        RemoveFBInitListeners();
        UnityEngine.Debug.Log("InitResponseController - FB OBJ SIGNALS THAT LOGIN IS AVAILABLE");
        OnAsyncComponentStatusConclusion();
    }

    private void AddArgoInitListeners()
    {
        _pluginContainer.argo.ArgoReady += new Argo.ArgoStatus(OnArgoReady);
        _pluginContainer.argo.ArgoUnavailable += new Argo.ArgoStatus(OnArgoUnavailable);
    }

    private void RemoveArgoInitListeners()
    {
        // Removing with a newly created delegate works because delegates compare equal when their
        // target and method match.
        _pluginContainer.argo.ArgoReady -= new Argo.ArgoStatus(OnArgoReady);
        _pluginContainer.argo.ArgoUnavailable -= new Argo.ArgoStatus(OnArgoUnavailable);
    }

    private void AddFBInitListeners()
    {
        _pluginContainer.fbObj.OnLoginAvailable += new FacebookObject.FaceBookAuth(OnFBLoginAvailable);
    }

    private void RemoveFBInitListeners()
    {
        _pluginContainer.fbObj.OnLoginAvailable -= new FacebookObject.FaceBookAuth(OnFBLoginAvailable);
    }
}
