/// <summary>
/// An analytics backend implements this contract. Init gives it a PluginContainer, and it then
/// receives screen, event, UI event, gameplay, purchase, failed purchase and soft-currency records,
/// and can be asked to dispatch hits.
/// </summary>
public interface IAnalyticsProvider
{
    void Init(PluginContainer container);

    void DispatchHits();

    void LogScreen(Anal.ScreenData screenData);

    void LogEvent(Anal.EventData eventData);

    void LogUIEvent(Anal.EventData btnEvent);

    void LogGamePlayStats(Anal.GamePlayData gpStats);

    void LogIAPTransaction(Anal.PurchaseData purchaseData);

    void LogFailedIAP(Anal.PurchaseData purchaseData);

    void LogSoftTransaction(Anal.SoftTransaction softTrans);
}
