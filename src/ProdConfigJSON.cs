/*
 * Serializable product entry; prodID is matched against purchases, and prodHintValue is the number
 * of hints granted.
 */
using System;
using UnityEngine;

[Serializable]
public class ProdConfigJSON
{
	public string prodID;
	public string prodIDios;
	public string prodIDandroid;
	public string prodType;
	public int prodHintValue;			
}
