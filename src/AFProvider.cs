/*
 * Sends app launch, a login event and in-app purchases to the AppsFlyer SDK as one of the
 * analytics providers; LogIAPTransaction maps a purchase to an af_purchase rich event, and every
 * other logging hook does nothing.
 */
using UnityEngine;
using System.Collections.Generic;


public class AFProvider : IAnalyticsProvider
{

    public AFProvider()
    {

    }

    public void Init(PluginContainer container)
    {
        // Each call to Init sets the app ID, reports a launch and sends af_login with an empty
        // value map, so a second call reports both again.
        Debug.Log("Initing AppsFlyer");
        AppsFlyer.setAppID("com.normenouk.silhouwhat");
        AppsFlyer.trackAppLaunch();
        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        AppsFlyer.trackRichEvent("af_login", eventValue);
    }

    public void TestEvent()
    {
    }

    public void DispatchHits()
    {
    }

    public void LogScreen(Anal.ScreenData screenData)
    {
    }

    public void LogEvent(Anal.EventData eventData)
    {
    }

    public void LogUIEvent(Anal.EventData btnEvent)
    {
    }
    public void LogGamePlayStats(Anal.GamePlayData gpStats)
    {
    }

    public void LogIAPTransaction(Anal.PurchaseData purchaseData)
    {
        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        eventValue.Add("af_currency", purchaseData.transactionCurrencyCode);
        eventValue.Add("af_revenue", purchaseData.itemIndividualPrice);
        eventValue.Add("af_content_id", purchaseData.itemUniqueID);
        eventValue.Add("af_description", purchaseData.extraInfo);
        // Quantity is always reported as one, and af_revenue takes the single item's price, not
        // the transaction revenue field.
        eventValue.Add("af_quantity", "1");
        AppsFlyer.trackRichEvent ("af_purchase", eventValue);
    }

    public void LogFailedIAP(Anal.PurchaseData purchaseData)
    {
    }

    public void LogSoftTransaction(Anal.SoftTransaction softTrans)
    {
    }
}
