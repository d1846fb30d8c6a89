/*
 * Serializable receipt that holds a type, a transaction id and the receipt text as JSON fields.
 */
using System;

namespace Normeno.SDK.Argo
{
	[Serializable]
	public class Receipt
	{
		public string type;
		public string transactionId;
		public string receipt;
	}
}
