/*
 * Serializable saved payload: the stored player profile as Item, and its table name.
 */
using System;

[Serializable]
public class SaveUserDataResponsePayload
{
	public PlayerProfileJSON Item;
	public string TableName;			
}
