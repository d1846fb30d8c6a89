/*
 * Checks a store purchase receipt through a platform call and reports the verdict through events.
 * SetPlatform prefixes the method name and subscribes to platform replies. SetProfLoader holds the
 * validator back until the profile loader reports a successful save, then raises
 * OnValidationReady. ValidateMe turns Unity receipt JSON into a Receipt request. OnResponseSuccess
 * applies a store-specific check to the matching reply and dispatches the verdict with the
 * original receipt. IsReady gates ValidateMe so that one request is in flight at a time.
 */
using Normeno.SDK.Argo;

public class ReceiptValidator
{    
    #region delegates and events

    public delegate void ValidationResponse(bool isValid, string originalReceiptJson);
    public event ValidationResponse OnValidationResponse;
    
    public delegate void ValidationStatus();
    public event ValidationStatus OnValidationReady;

    /// <summary>
    /// Starts false and becomes true only after the profile loader reports a successful save or
    /// after a result reaches a listener.
    /// </summary>
    public bool IsReady { get; private set; }
    
    #endregion delegates and events

    Platform _platform;
    string _methodName;
    /// <summary>
    /// Kept between the request and its reply so the verdict can be checked against the transaction
    /// ID that was sent.
    /// </summary>
    UnityReceipt _inputReceipt;
    PlayerProfileLoader _prof;
    
    public ReceiptValidator(string methodName)
    {
        IsReady = false;
        _methodName = methodName;
    }

    public void SetPlatform(Platform platform)
    {
        _platform = platform;
        // The reply's sender is compared with this prefixed name, so it must match how the
        // platform names the call; prefix "dev", qualifier "q1" and name "validate" give
        // "dev-q1-validate".
        _methodName = _platform.Config.dynamoDbPrefix + "-" + _platform.Config.qualifier + "-" + _methodName;
        _platform.Execute.OnResponseSuccess += OnResponseSuccess;
    }
    
    public void SetProfLoader(PlayerProfileLoader profLoader)
    {
        _prof = profLoader;
        _prof.OnProfileSaveResponse += ProfileSaved;
    }

    void ProfileSaved(bool success)
    {
        if (success)
        {
            // Unsubscribing after the first successful save keeps later saves from raising
            // OnValidationReady again.
            _prof.OnProfileSaveResponse -= ProfileSaved;
            IsReady = true;
            DispatchValidationReady();
        }
        else
        {
            IsReady = false;
        }
    }
    
    public void ValidateMe(string input)
    {
        if (!IsReady)
        {
            return;
        }
        // Only one validation runs at a time; readiness returns after a result is dispatched.
        IsReady = false;
        _inputReceipt = UnityEngine.JsonUtility.FromJson<UnityReceipt>(input);
        Receipt data = new Receipt();
        // Any store other than the Apple App Store is sent as "android".
        data.type = _inputReceipt.Store == UnityEngine.Purchasing.AppleAppStore.Name ? "ios" : "android";
        data.transactionId = _inputReceipt.TransactionID;
        data.receipt = _inputReceipt.Payload;
        _platform.Execute.ValidateReceipt(UnityEngine.JsonUtility.ToJson(data));
    }
    
    protected void OnResponseSuccess(string sender, string response)
    {
        // Replies to other platform calls arrive on the same event and are ignored here.
        if (sender == _methodName)
        {
            // An error reply settles the receipt as invalid.
            if (response.Contains("{\"errorMessage\":"))
            {
                DispatchValidationResult(false, UnityEngine.JsonUtility.ToJson(_inputReceipt));
                return;
            }

            bool validReceipt = false;
            
            // An iOS reply lists the receipt's purchases, and the transaction ID that was sent must
            // be among them.
            if (_inputReceipt.Store == UnityEngine.Purchasing.AppleAppStore.Name)
            {
                ReceiptResponseIOS respIOS = UnityEngine.JsonUtility.FromJson<ReceiptResponseIOS>(response);
                validReceipt = respIOS.message.Contains("Receipt is valid") && System.Array.Exists(respIOS.receipt.in_app, inApp => inApp.transaction_id == _inputReceipt.TransactionID);
                DispatchValidationResult(validReceipt, UnityEngine.JsonUtility.ToJson(_inputReceipt));
                return;
            }
            
            ReceiptResponseAND resp = UnityEngine.JsonUtility.FromJson<ReceiptResponseAND>(response);
            
            validReceipt = resp.message.Contains("Receipt is valid");

            // The Android reply must carry a receipt, and its purchaseToken must equal the
            // transaction ID that was sent.
            validReceipt = validReceipt && resp.receipt != null && _inputReceipt.TransactionID == resp.receipt.purchaseToken;
            
            DispatchValidationResult(validReceipt, UnityEngine.JsonUtility.ToJson(_inputReceipt));
        }
    }

    protected void DispatchValidationResult(bool isValid, string sourceReceiptJson)
    {
        if (OnValidationResponse != null)
        {
            OnValidationResponse(isValid, sourceReceiptJson);
            // Readiness comes back only when a listener received the result; with no listener,
            // IsReady stays false.
            IsReady = true;
        }
    }

    protected void DispatchValidationReady()
    {
        if (OnValidationReady != null)
        {
            OnValidationReady();
        }
    }
}
