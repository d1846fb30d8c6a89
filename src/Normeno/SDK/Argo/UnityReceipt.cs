/*
 * Serializable shape whose Store, TransactionID and Payload names must match the JSON keys
 * exactly.
 */
using System;

namespace Normeno.SDK.Argo
{
	[Serializable]
	public class UnityReceipt
	{
		public string Store;
		public string TransactionID;
		public string Payload;
	}
}
