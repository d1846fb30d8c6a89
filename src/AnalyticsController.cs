/*
 * Sends each analytics and purchase message to every provider. The constructor first initialises
 * both providers with the plugin container, then subscribes five message types. Each handler casts
 * the message data to its Anal type and calls the matching provider method through Each. A
 * purchase success also goes to fbObj, after the providers.
 */
using System;

/// <summary>
/// Makes the analytics providers and hands each analytics message to the provider method of its
/// kind; a purchase is also logged with Facebook.
/// </summary>
public class AnalyticsController : AbstractMessenger
{
    /// <summary>
    /// Providers are called in array order, AFProvider first.
    /// </summary>
    protected IAnalyticsProvider[] _providers = { new AFProvider(), new AMZProvider() };
    protected PluginContainer _pluginContainer;

    public AnalyticsController(MessageManager messageManager, PluginContainer pluginContainer) : base(messageManager)
    {
        _pluginContainer = pluginContainer;
        // Providers are initialised before the subscriptions, so no message can reach a provider
        // before its Init.
        Each(provider => provider.Init(pluginContainer));
        AddMessageSubscriptions();
    }

    protected void AddMessageSubscriptions()
    {
        Subscribe(GameMessageConfig.ANALYTICS_GAMEPLAY_EVENT, OnGameplayEvent);
        Subscribe(GameMessageConfig.ANALYTICS_LOG_SCREEN, OnLogScreen);
        Subscribe(GameMessageConfig.ANALYTICS_SOFT_TRANSACTION, OnSoftTransaction);
        Subscribe(GameMessageConfig.IAP_PURCHASE_SUCCESS, OnPurchaseSuccess);
        Subscribe(GameMessageConfig.IAP_PURCHASE_FAILURE, OnPurchaseFailure);
    }

    protected void OnGameplayEvent(object data)
    {
        // If the sender passes data of any other type, the cast throws an InvalidCastException.
        Each(provider => provider.LogEvent((Anal.EventData)data));
    }

    protected void OnLogScreen(object data)
    {
        Each(provider => provider.LogScreen((Anal.ScreenData)data));
    }

    protected void OnSoftTransaction(object data)
    {
        Each(provider => provider.LogSoftTransaction((Anal.SoftTransaction)data));
    }

    protected void OnPurchaseSuccess(object data)
    {
        Each(provider => provider.LogIAPTransaction((Anal.PurchaseData)data));
        _pluginContainer.fbObj.LogPurchasedIAP((Anal.PurchaseData)data);
    }

    protected void OnPurchaseFailure(object data)
    {
        Each(provider => provider.LogFailedIAP((Anal.PurchaseData)data));
    }

    protected void Each(Action<IAnalyticsProvider> log)
    {
        foreach (IAnalyticsProvider provider in _providers)
        {
            log(provider);
        }
    }
}
