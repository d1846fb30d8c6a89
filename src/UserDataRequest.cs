/*
 * Despite its name, this is the shape of the getUserData reply; PlayerProfileLoader reads
 * result.Count and then Items[0].
 */
using System;

[Serializable]
public class UserDataRequest {
	public UserDataRequestResult result;
	public bool response;
	public int responseCode;
	public string table;
	public string keyfield;
	public string value;
	public int ts;
}

[Serializable]
public class UserDataRequestResult {
	public PlayerProfileJSON[] Items;
	public int Count;
	public int ScannedCount;
}
