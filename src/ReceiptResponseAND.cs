/*
 * Serializable shape of an Android receipt validation reply; the parsed purchase data sits in
 * receipt.
 */
using System;

[Serializable]
public class ReceiptResponseAND {
	public string message;
	public AndroidReceipt receipt;
	public bool response;
	public int responseCode;
}

[Serializable]
public class AndroidReceipt{
	public string packageName;
	public string productId;
	/// <summary>
	/// Milliseconds, so a long.
	/// </summary>
	public long purchaseTime;
	public int purchaseState;
	public string purchaseToken;
	public int status;
	public string service;
}
