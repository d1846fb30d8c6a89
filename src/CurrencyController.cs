/*
 * Tracks the hint balance in memory and mirrors each change to the player profile, then asks for a
 * local and an ARGO save and broadcasts UPDATE_HINTS. Spend requests are answered with
 * CURRENCY_SPEND_RESPONSE and, when they succeed, an analytics soft transaction. Purchases are
 * matched against product configs to grant hints.
 */
using System;
using UnityEngine;

/// <summary>
/// Keeps the hint balance, which is copied from the profile once the app has loaded and again
/// whenever a profile is loaded from the server.
/// </summary>
public class CurrencyController : AbstractMessenger
{
	protected AppConfig _appConfig;
	protected int _balance;	
	
	public CurrencyController(MessageManager messageManager, AppConfig appConfig)
	:base(messageManager)
	{
        _appConfig = appConfig;
		AddMessageSubscriptions();
	}

	public int Balance {get {return _balance;}}

	protected void AddMessageSubscriptions()
	{
		Subscribe(GameMessageConfig.APP_LOAD_COMPLETE, OnAppLoaded);
		Subscribe(GameMessageConfig.ARGO_LOAD_PLAYER_PROFILE_COMPLETE, OnAppLoaded);
		Subscribe(GameMessageConfig.REQUEST_SPEND_CURRENCY, OnCurrencySpendRequested);
		Subscribe(GameMessageConfig.ADD_CURRENCY, OnCurrencyAdded);
		Subscribe(GameMessageConfig.CLEAR_CURRENCY, OnClearCurrency);
		Subscribe(GameMessageConfig.IAP_DISPENSE_PRODUCT_REQUEST, DispenseIAP);
	}

	protected void DispenseIAP(System.Object purchasedProdObj)
	{
		PurchasedProduct tempPurchasedProduct = (PurchasedProduct) purchasedProdObj;

		// Scans product configs for the first prodID equal to the purchased ID; with no match
		// nothing is granted and IAP_PRODUCT_DISPENSED is not sent.
		for(int i = 0; i < _appConfig.gameConfig.productConfigs.Length; i++)
		{
			if(tempPurchasedProduct.productID == _appConfig.gameConfig.productConfigs[i].prodID) 
			{
				int tempValue = _appConfig.gameConfig.productConfigs[i].prodHintValue;
				AddCurrency(tempValue);
				SendMessage(GameMessageConfig.IAP_PRODUCT_DISPENSED, tempPurchasedProduct);
				FirebaseManager.LogEarnVirtualCurrency("iap", "hint", tempValue , "shop");
				break;
			}
		}
	}
	
	protected virtual void AddCurrency(int amount)
	{
		// Math.Abs makes any amount add: -5 and 5 both raise the balance by 5.
		_balance += Math.Abs(amount);
		BalanceUpdated();
	}
	
	protected virtual void SpendCurrency(int amount)
	{
		// The balance is clamped at zero, while totalUsedHints adds the amount exactly as passed.
		_balance -= Math.Abs(amount);
		
		if(_balance < 0)
		{
			_balance = 0;	
		}
		_appConfig.playerProfile.userData.totalUsedHints += amount;
		BalanceUpdated();
	}
	
	protected void BalanceUpdated()
	{
		_appConfig.playerProfile.balance = _balance;
		// The profile field is updated before both save messages, so both saves carry the new
		// balance.
		SendMessage(GameMessageConfig.SAVE_PLAYER_PROFILE, null);
		SendMessage(GameMessageConfig.ARGO_SAVE_PLAYER_PROFILE, null);
        SendMessage(GameMessageConfig.UPDATE_HINTS, _balance);
	}

	protected void OnAppLoaded(System.Object data)
	{
		_balance = _appConfig.playerProfile.balance;
	}
		
	protected void OnCurrencySpendRequested(System.Object data)
	{
		int amount = (int)data;
		
		// Example: with balance 3, a request for 2 gives response true and a transaction with
		// prevBalance 3, amount -2 and newBalance 1; a request for 4 gives false and changes
		// nothing.
		if(_balance >= amount)
		{
			Anal.SoftTransaction tempTransaction = new Anal.SoftTransaction();
			
			tempTransaction.prevBalance = _balance.ToString();
			tempTransaction.amount = (-amount).ToString();
			
			SpendCurrency(amount);
			FirebaseManager.LogSpendVirtualCurrency("hint", "hint", amount, "game_screen");
			SendMessage(GameMessageConfig.CURRENCY_SPEND_RESPONSE, true);
			// newBalance is read after SpendCurrency, so it reflects the clamp at zero.
			tempTransaction.newBalance = _balance.ToString();
			SendMessage(GameMessageConfig.ANALYTICS_SOFT_TRANSACTION, tempTransaction);
		}
		else
		{
			SendMessage(GameMessageConfig.CURRENCY_SPEND_RESPONSE, false);
		}		
	}
	
	protected void OnCurrencyAdded(System.Object data)
	{
		int amount = (int)data;
		Anal.SoftTransaction tempTransaction = new Anal.SoftTransaction();
			
		tempTransaction.prevBalance = _balance.ToString();
		// The logged amount keeps its sign even though AddCurrency adds its absolute value.
		tempTransaction.amount = amount.ToString();
		
		AddCurrency(amount);
		
		tempTransaction.newBalance = _balance.ToString();
		SendMessage(GameMessageConfig.ANALYTICS_SOFT_TRANSACTION, tempTransaction);
	}
	
	protected void OnClearCurrency(System.Object data)
	{
		_balance = 0;
		BalanceUpdated();
	}
}
