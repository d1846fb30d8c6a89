/*
 * Connects game messages to a PurchaseComponent and checks purchase receipts through the validator
 * on _argo. Incoming messages start setup, product info queries, purchases, restores and dispense
 * acknowledgements on the component, and the component's events go back out as messages. The
 * receipt check and dispense handlers are attached only after the validator raises
 * OnValidationReady. A purchase passes through PurchaseVerify, then ValidateMe, then
 * HandleVerificationResponse, then OnReceiptValidationResult, with _pendingPurchase carrying the
 * product between the request and its response.
 */
using UnityEngine;

public class PurchaseController : AbstractMessenger
{
	protected AppConfig _appConfig;
	protected PurchaseComponent _purchaseComponent;
	protected Argo _argo;
	/// <summary>
	/// Holds one product from OnValidateReceipt until its validation response arrives, then is
	/// reset to null.
	/// </summary>
	private PurchasedProduct _pendingPurchase;

	public PurchaseController(MessageManager messageManager, AppConfig appConfig, Argo argo) : base(messageManager)
	{
		_appConfig = appConfig;
		AddMessageSubscriptions();
		_purchaseComponent = new PurchaseComponent();
		_argo = argo;
		// Until the validator signals ready, PurchaseVerify and DispenseProduct have no handlers
		// from this class.
		_argo.Validator.OnValidationReady += AddArgoEventListeners;
	}

	//////MESSAGER STUFF/////////////////////
	protected void AddMessageSubscriptions()
	{
		Subscribe(GameMessageConfig.INITIALIZE_PURCHASING, InitPurchasing);
		Subscribe(GameMessageConfig.IAP_PRODINFO_REQUEST, OnProductDataRequest);
		Subscribe(GameMessageConfig.IAP_PURCHASE_REQUEST, OnPurchaseRequest);
		Subscribe(GameMessageConfig.IAP_RESTORE_PRODUCTS, OnRestoreProducts);
		Subscribe(GameMessageConfig.IAP_PRODUCT_DISPENSED, OnProductDispensed);
	}

	protected void InitPurchasing(object data)
	{
		// Handlers are attached before InitIAP, and initialProds is set before it too, so the init
		// result events have a listener and setup sees the configured products.
		AddEventListeners();
		_purchaseComponent.initialProds = _appConfig.gameConfig.productConfigs;
		_purchaseComponent.InitIAP();
	}

	protected void OnPurchaseRequest(object data)
	{
		// Requests are dropped without a reply while the validator is not ready, so no purchase
		// starts that this class could not verify.
		if (_argo.Validator.IsReady == false)
			return;

		if (data != null)
		{
			// This cast throws InvalidCastException if the message data is not a string.
			string prodID = (string)data;
			Debug.Log("PurchaseController - Attempt purchase msg received, prod id is: " + prodID);
			_purchaseComponent.PurchaseRequest(prodID);
			
			// KPI event: IAP (In App Purchase)
			FirebaseManager.LogInAppPurchaseInitiated("shop", prodID);
		}
	}

	protected void OnProductDataRequest(object data)
	{
		ProdInfo[] prodMetadata = _purchaseComponent.GetProdMetaData();
		SendMessage(GameMessageConfig.IAP_PRODINFO_RESPONSE, prodMetadata);
	}

	protected void OnProductDispensed(object data)
	{
		_purchaseComponent.OnProductDispensed(data);
	}

	protected void OnRestoreProducts(object data)
	{
		_purchaseComponent.RestorePurchases();
	}

	//////ORIGINAL PURCHASER CODE///////////
	protected void AddEventListeners()
	{
		_purchaseComponent.InitFailure += OnIAPInitFailure;
		_purchaseComponent.InitSuccess += OnIAPInitSuccess;
		_purchaseComponent.ProductInfoReady += OnProdInfoReceived;
		_purchaseComponent.PurchaseFailed += OnPurchaseFail;
		_purchaseComponent.PurchaseSuccess += OnPurchaseSuccess;
	}

	protected void AddArgoEventListeners()
	{
		_purchaseComponent.PurchaseVerify += OnValidateReceipt;
		_purchaseComponent.DispenseProduct += OnDispenseProduct;
	}

	protected void RemoveArgoEventListeners()
	{
		_purchaseComponent.PurchaseVerify -= OnValidateReceipt;
		_purchaseComponent.DispenseProduct -= OnDispenseProduct;
	}

	protected void OnIAPInitFailure(string info)
	{
		Debug.Log("PurchaseController - UnityIAP initialisation failed. Here's why: " + info);
		// Failure and success both send INITIALIZED_PURCHASING with null, so listeners learn that
		// setup ended but not how it ended.
		SendMessage(GameMessageConfig.INITIALIZED_PURCHASING, null);
	}

	protected void OnIAPInitSuccess(string info)
	{
		Debug.Log("PurchaseController - UnityIAP successfully initialised");
		SendMessage(GameMessageConfig.INITIALIZED_PURCHASING, null);
	}

	protected void OnProdInfoReceived()
	{
		Debug.Log("PurchaseController - UnityIAP product metadata received.");
		SendMessage(GameMessageConfig.IAP_PRODINFO_READY, null);

		// Pushes the metadata without being asked, in the same response that OnProductDataRequest
		// sends on request.
		ProdInfo[] prodMetadata = _purchaseComponent.GetProdMetaData();
		SendMessage(GameMessageConfig.IAP_PRODINFO_RESPONSE, prodMetadata);
	}

	protected void OnDispenseProduct(object purchasedProdObj)
	{
		Debug.Log("PurchaseController - Requesting Product Dispense");
		SendMessage(GameMessageConfig.IAP_DISPENSE_PRODUCT_REQUEST, purchasedProdObj);
	}

	protected void OnValidateReceipt(object purchasedProdObj)
	{
		if (_argo.Validator.IsReady == false)
		{
			Debug.Log("PurchaseController - Receipt Validation NOT READY. Go Away");
			return;
		}

		Debug.Log("PurchaseController - Validating Receipt.");
		_pendingPurchase = (PurchasedProduct)purchasedProdObj;
		// The handler is subscribed before ValidateMe, so a response raised during that call is
		// still caught.
		_argo.Validator.OnValidationResponse += HandleVerificationResponse;
		_argo.Validator.ValidateMe(_pendingPurchase.receipt);
	}

	protected void HandleVerificationResponse(bool isValid, string originalReceiptJson)
	{
		// Unsubscribing first means each ValidateMe request is handled only once.
		_argo.Validator.OnValidationResponse -= HandleVerificationResponse; //No need to listen anymore.

		if (isValid)
		{
			Debug.Log("Valid flag is set");
			Debug.Log("Both Receipts Match?\n" + originalReceiptJson + "\n" + _pendingPurchase.receipt);
			// Both branches hand the product back with its flag set, and the component decides
			// what happens next for valid and invalid receipts.
			_pendingPurchase.isValidReceipt = isValid;
			_purchaseComponent.OnReceiptValidationResult(_pendingPurchase);
			
			// KPI event: IAP (In App Purchase)
			FirebaseManager.LogInAppPurchaseVerified("shop", _pendingPurchase.productID);
		}
		else
		{
			Debug.Log("Receipt is invalid.");
			_pendingPurchase.isValidReceipt = isValid;
			_purchaseComponent.OnReceiptValidationResult(_pendingPurchase);
		}
		_pendingPurchase = null;
	}

	protected void OnPurchaseFail(Anal.PurchaseData failedPurchase)
	{
		SendMessage(GameMessageConfig.IAP_PURCHASE_FAILURE, failedPurchase);
		Debug.Log("PurchaseController - Attempted purchase of " + failedPurchase.itemUniqueID + " failed. Reason: " +
		          failedPurchase.extraInfo);
	}

	protected void OnPurchaseSuccess(Anal.PurchaseData purchaseData)
	{
		// The profile is saved through two separate save messages before success is announced.
		SendMessage(GameMessageConfig.SAVE_PLAYER_PROFILE, null);
		SendMessage(GameMessageConfig.ARGO_SAVE_PLAYER_PROFILE, null); //manual save to Be Safe
		SendMessage(GameMessageConfig.IAP_PURCHASE_SUCCESS, purchaseData);
	}
}
