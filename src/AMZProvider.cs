/*
 * Records screens, generic events and purchases as Amazon Mobile Analytics custom events. Init
 * only subscribes to the container's AnalyticsReady event; when it fires, OnAMZManagerReady picks
 * up the shared MobileAnalyticsManager and sets isReady. Until then LogScreen, LogEvent and
 * LogIAPTransaction return without recording, so anything logged before readiness is dropped, not
 * queued. Numeric fields arrive as strings and pass through DfromString before becoming metrics.
 */
using System;
using UnityEngine;
using Amazon;
using Amazon.Util;
using Amazon.CognitoIdentity;
using Amazon.MobileAnalytics.MobileAnalyticsManager;

public class AMZProvider : IAnalyticsProvider
{
	private MobileAnalyticsManager _analytics;
	private PluginContainer _container;

	/// <summary>
	/// Guards the log methods; only OnAMZManagerReady sets it to true, and nothing resets it.
	/// </summary>
	private bool isReady = false;

	public AMZProvider()
	{
	}

	public void Init(PluginContainer container)
	{
		_container = container;
		_container.argo.AnalyticsReady += OnAMZManagerReady;
	}
    public void DispatchHits()
    {
    }

	public void LogScreen(Anal.ScreenData screenData)
	{
		if(isReady == false)
		{
			return;
		}
        CustomEvent screenEvent = new CustomEvent("Screen");
        screenEvent.AddAttribute("name", screenData.currentScreenName);
        _analytics.RecordEvent(screenEvent);
    }

	public void LogEvent(Anal.EventData eventData)
	{
		if(isReady == false)
		{
			return;
		}
        // The event name and the category attribute carry the same value; the value becomes a
        // metric only when non-empty, so "" adds no metric while "abc" adds -1.
        CustomEvent customEvent = new CustomEvent(eventData.eventCategory);
        customEvent.AddAttribute("category", eventData.eventCategory);
		customEvent.AddAttribute("action", eventData.eventAction);
		customEvent.AddAttribute("label", eventData.eventLabel);
        if(!String.IsNullOrEmpty(eventData.eventValue))
        {
			double newValue = DfromString(eventData.eventValue);
            customEvent.AddMetric("value", newValue);
        }
        _analytics.RecordEvent(customEvent);
	}

    public void LogUIEvent(Anal.EventData btnEvent)
    {
    }
    public void LogGamePlayStats(Anal.GamePlayData gpStats)
    {
    }

	public void LogIAPTransaction(Anal.PurchaseData purchaseData)
	{
		if(isReady == false)
		{
			return;
		}
		CustomEvent customEvent = new CustomEvent("Transaction");
		customEvent.AddAttribute("id", purchaseData.transactionID);
		customEvent.AddAttribute("affiliation", purchaseData.transactionAffiliation);
		customEvent.AddAttribute("itemName", purchaseData.itemName);
		customEvent.AddAttribute("sku", purchaseData.itemUniqueID);
		customEvent.AddAttribute("currencyCode", purchaseData.transactionCurrencyCode);
		double amount = DfromString(purchaseData.transactionRevenue);
		customEvent.AddMetric("revenue", amount);
		_analytics.RecordEvent(customEvent);
    }

    public void LogFailedIAP(Anal.PurchaseData purchaseData)
    {
    }

    public void LogSoftTransaction(Anal.SoftTransaction softTrans)
    {
    }

	/// <summary>
	/// Has no readiness check, so it relies on the ready callback having already assigned
	/// _analytics.
	/// </summary>
	public void SendTestEvent()
	{
		Debug.Log("<color=orange>Building Amazon Test Event...</color>");
		string category = "TestCategory";
		string action = "TestAction";
		string label = "TestLabel";
		long value = 0;

		CustomEvent customEvent = new CustomEvent(category);
		customEvent.AddAttribute("category", category);
		customEvent.AddAttribute("action", action);
		customEvent.AddAttribute("label", label);
		customEvent.AddMetric("value", value);
		_analytics.RecordEvent(customEvent);
		Debug.Log("<color=orange>Recorded Amazon Event...</color>");
	}

	private void OnAMZManagerReady()
	{
		Debug.Log("<color=orange>Amazon Analytics Manager Ready!</color>");

		_analytics = _container.argo.AMZAnalytics;
		isReady = true;
	}

	/// <summary>
	/// Uses Double.TryParse and maps any failure to -1, so "12.5" gives 12.5 while "n/a" or null
	/// gives -1.
	/// </summary>
	private double DfromString(string input)
	{
		double result = 0;
		if(Double.TryParse(input, out result))
		{
			return result;
		}
		else
		{
			return -1;
		}
	}


}
