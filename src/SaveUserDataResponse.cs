/*
 * Serializable save response: the saved payload, a success flag, a response code and ts.
 */
using System;

[Serializable]
public class SaveUserDataResponse
{
	public SaveUserDataResponsePayload saved;
	public bool response;
	public int responseCode;
	public int ts;
}
