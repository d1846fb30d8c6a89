/*
 * Serializable record holding one purchased product's ID.
 */
using System;

[Serializable]
public class PurchasedItem
{
	public string product_id;
}
