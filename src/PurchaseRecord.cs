/*
 * Serializable purchase lists, kept separately for iOS and Android.
 */
using System;

[Serializable]
public class PurchaseRecord
{
	public PurchasedItem[] ios;
	public PurchasedItem[] android;
}
