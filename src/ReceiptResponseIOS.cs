/*
 * Serializable shape of an iOS receipt validation reply. Field names keep the reply's snake_case
 * because JsonUtility matches names exactly.
 */
using System;

[Serializable]
public class ReceiptResponseIOS {
	public string message;
	public IosReceipt receipt;
	public bool response;
	public int responseCode;
}

[Serializable]
public class IosReceipt {
	public string receipt_type;
	/// <summary>
	/// Numeric ids are longs, as they run beyond the int range.
	/// </summary>
	public long adam_id;
	public long app_item_id;
	public string bundle_id;
	public string application_version;
	public long download_id;
	public long version_external_identifier;
	/// <summary>
	/// Dates arrive as strings, including the millisecond forms, so callers must parse them.
	/// </summary>
	public string receipt_creation_date;
	public string receipt_creation_date_ms;
	public string receipt_creation_date_pst;
	public string request_date;
	public string request_date_ms;
	public string request_date_pst;
	public string original_purchase_date;
	public string original_purchase_date_ms;
	public string original_purchase_date_pst;
	public string original_application_version;
	public InApp[] in_app;
}

[Serializable]
public class InApp {
	/// <summary>
	/// Every field here is a string, even quantity and is_trial_period.
	/// </summary>
	public string quantity;
	public string product_id;
	public string transaction_id;
	public string original_transaction_id;
	public string purchase_date;
	public string purchase_date_ms;
	public string purchase_date_pst;
	public string original_purchase_date;
	public string original_purchase_date_ms;
	public string original_purchase_date_pst;
	public string is_trial_period;
}
