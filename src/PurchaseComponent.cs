/*
 * Wraps Unity Purchasing as an IStoreListener and turns store callbacks into C# events. InitIAP
 * registers each product from initialProds, which must be set first. OnInitialized then stores the
 * controller, raises InitSuccess, copies product metadata into ProdInfo records and raises
 * ProductInfoReady. ProcessPurchase keeps each purchase Pending while PurchaseVerify subscribers
 * validate it, and the result comes back through OnReceiptValidationResult. A valid receipt raises
 * DispenseProduct, and its handler must call OnProductDispensed to report success and confirm the
 * purchase. An invalid receipt is reported as SignatureInvalid and confirmed straight away.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class PurchaseComponent : IStoreListener {
	protected IStoreController _controller;
	protected IExtensionProvider _extensions;
	/// <summary>
	/// Null until ProcessMetadata runs after initialization; GetProdMetaData returns it as it
	/// stands.
	/// </summary>
	protected ProdInfo[] _metadatas;
	
	protected ProdConfigJSON[] _initialProductDefs;
	/// <summary>
	/// Write-only, and must be assigned before InitIAP, since PopulateBuilder reads its length.
	/// </summary>
	public ProdConfigJSON[] initialProds{set{_initialProductDefs = value;}}
	
	public delegate void ProductInfoAction();
	public delegate void IAPInitStatusAction(string info);
	public delegate void ProductAdminAction(PurchasedProduct purchasedProd);
	public delegate void PurchaseStatus(Anal.PurchaseData purchaseData);
	
	public event ProductInfoAction ProductInfoReady;
	public event IAPInitStatusAction InitSuccess;
	public event IAPInitStatusAction InitFailure;
	public event PurchaseStatus PurchaseFailed;
	public event PurchaseStatus PurchaseSuccess;
	public event ProductAdminAction PurchaseVerify;
	public event ProductAdminAction DispenseProduct;
	
	
	/// <summary>
	/// Initialization is asynchronous: the result arrives later through OnInitialized or
	/// OnInitializeFailed.
	/// </summary>
	public void InitIAP(){
		ConfigurationBuilder builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance ());
		PopulateBuilder (builder);
		UnityPurchasing.Initialize (this, builder);
	}
	
	/// <summary>
	/// Needs _controller, which only OnInitialized sets, so calling this before initialization
	/// succeeds throws.
	/// </summary>
	public void PurchaseRequest(string productId){
		_controller.InitiatePurchase(productId);
	}
	
	public ProdInfo[] GetProdMetaData(){
		return _metadatas;
	}
	
	/**
	 * External Events.
	 */
	public void OnReceiptValidationResult(System.Object data){
		// The argument is cast to PurchasedProduct, so an object of any other type throws
		// InvalidCastException.
		PurchasedProduct res = (PurchasedProduct)data;
		if(res.isValidReceipt){
			DispenseProductEvent(res);
		}
		else{
			DispatchPurchaseFailEvent(res.productObj, PurchaseFailureReason.SignatureInvalid);
			// Confirming ends the Pending state that ProcessPurchase left the transaction in.
			FinalisePurchase(res.productObj);
		}
	}
	
	public void OnProductDispensed(System.Object data){
		PurchasedProduct res = (PurchasedProduct)data;
		// Success is dispatched before the purchase is confirmed, and both steps use the same
		// product object.
		DispatchPurchaseSuccessEvent(res.productObj);
		FinalisePurchase(res.productObj);
	}
	
	/// <summary>
	/// Only logs a message; no restore is attempted.
	/// </summary>
	public void RestorePurchases(){
		Debug.Log ("Only available on iPhone");
	}
	
	protected void PopulateBuilder(ConfigurationBuilder buildface){
		for(int i = 0; i < _initialProductDefs.Length; i++){
			// Consumable is the fallback. An unrecognised prodType is logged as an exception and
			// the product is still added as consumable. Matching is case sensitive, so
			// "Consumable" also falls to the default.
			ProductType pt = ProductType.Consumable;
			switch(_initialProductDefs[i].prodType){
				case "consumable":
					pt = ProductType.Consumable;
					break;
				case "nonconsumable":
					pt = ProductType.NonConsumable;
					break;
				case "subscription":
					pt = ProductType.Subscription;
					break;
				default:
					Debug.LogException(new System.Exception("Invalid product type definition on member "+i+" of initial products list"));
					break;
			} 
			// Maps the generic prodID to separate product IDs for Google Play and the Apple App
			// Store.
			buildface.AddProduct (_initialProductDefs[i].prodID, pt, 
			                      new IDs {
				{ _initialProductDefs[i].prodIDandroid, GooglePlay.Name},
				{ _initialProductDefs[i].prodIDios, AppleAppStore.Name}
			}
			);
		}
	}
	
	protected void ProcessMetadata(){
		// Builds one ProdInfo per product, in the order the controller lists them, copying the
		// localized price, title, description and currency code.
		_metadatas = new ProdInfo[_controller.products.all.Length];
		for(int i = 0; i < _controller.products.all.Length; i++){
			ProdInfo tempInfo = new ProdInfo();
			tempInfo.productID = _controller.products.all[i].definition.id;
			tempInfo.localCurrencyCode = _controller.products.all[i].metadata.isoCurrencyCode;
         	tempInfo.localDescription = _controller.products.all[i].metadata.localizedDescription;
         	tempInfo.localPrice = _controller.products.all[i].metadata.localizedPrice;
         	tempInfo.localPriceString = _controller.products.all[i].metadata.localizedPriceString;
         	tempInfo.localTitle = _controller.products.all[i].metadata.localizedTitle;
         	_metadatas[i] = tempInfo;
		}
		DispatchProdInfoEvent();
	}
	
	protected void FinalisePurchase(Product prod){
		_controller.ConfirmPendingPurchase(prod);
	}
	
	#region IStoreListener
	public void OnInitialized (IStoreController controller, IExtensionProvider extensions){
		_controller = controller;
		_extensions = extensions;
		// InitSuccess fires before ProcessMetadata, so its handlers still get null from
		// GetProdMetaData; metadata is ready once ProductInfoReady fires.
		DispatchInitSucessEvent();
		ProcessMetadata();
	}
	
	public void OnInitializeFailed (InitializationFailureReason error){
		DispatchInitFailEvent(error);
	}
	
	public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e){
		DispatchValidateRequest(e.purchasedProduct);
		// Pending keeps the transaction open until FinalisePurchase confirms it, after a failed
		// validation or after dispensing.
		return PurchaseProcessingResult.Pending;
	}
	
	public void OnPurchaseFailed (Product i, PurchaseFailureReason p){
		// Failures reported by the store are only dispatched here, not confirmed.
		DispatchPurchaseFailEvent(i, p);
	}
	#endregion
	
	#region Internal Events
	protected void DispenseProductEvent(PurchasedProduct prod){
		if(DispenseProduct != null){
			DispenseProduct(prod);
		}
	}
	
	protected void DispatchValidateRequest(Product prod){
		// With no PurchaseVerify subscriber nothing is sent and the purchase stays pending.
		if(PurchaseVerify != null){
			PurchasedProduct data = new PurchasedProduct(prod);
			PurchaseVerify(data);
		}
	}
	
	protected void DispatchProdInfoEvent(){
		if(ProductInfoReady != null){
			ProductInfoReady();
		}
	}
	
	protected void DispatchInitSucessEvent (){
		if(InitSuccess != null){
			// A successful start carries an empty info string.
			InitSuccess(string.Empty);
		}
	}
	
	protected void DispatchInitFailEvent (InitializationFailureReason r){
		if(InitFailure != null){
			string failMessage;
			// Maps each known reason to a readable message; any other reason gets a generic text.
			switch(r){
				case InitializationFailureReason.PurchasingUnavailable:
					failMessage = "In App Purchases disabled in device settings.";
					break;
				case InitializationFailureReason.AppNotKnown:
					failMessage = "The store reported the app as unknown.";
					break;
				case InitializationFailureReason.NoProductsAvailable:
					failMessage = "No products available for purchase.";
					break;
					
				default:
					failMessage = "No reason - just because";
					break;
			}
			InitFailure(failMessage);
		}
	}
	
	protected void DispatchPurchaseFailEvent (Product prod, PurchaseFailureReason p){
		if(PurchaseFailed != null){
			string failMessage;
			// Each failure reason becomes a fixed key prefixed purchasefail_, which is stored in
			// the extraInfo of the purchase data.
			switch(p){
				case PurchaseFailureReason.PurchasingUnavailable:
					failMessage = "purchasefail_PurchasingUnavailable";
					break;
				case PurchaseFailureReason.ExistingPurchasePending:
					failMessage = "purchasefail_ExistingPurchasePending";
					break;
				case PurchaseFailureReason.ProductUnavailable:
					failMessage = "purchasefail_ProductUnavailableInStore";
					break;
				case PurchaseFailureReason.SignatureInvalid:
					failMessage = "purchasefail_SignatureInvalid";
					break;
				case PurchaseFailureReason.UserCancelled:
					failMessage = "purchasefail_UserCancelledTransaction";
					break;
				case PurchaseFailureReason.PaymentDeclined:
					failMessage = "purchasefail_PaymentWasDeclined";
					break;
					
				default:
					failMessage = "purchasefail_NoReasonGiven";
					break;
			}
			Anal.PurchaseData data = new Anal.PurchaseData().FromProduct(prod);
			data.extraInfo = failMessage;
			PurchaseFailed(data);
		}
	}
	
	protected void DispatchPurchaseSuccessEvent(Product prod){
		if(PurchaseSuccess != null){
			Anal.PurchaseData data = new Anal.PurchaseData().FromProduct(prod);
			PurchaseSuccess(data);
		}
	}
	#endregion
	
}
