/*
 * Loads and saves the player profile through the execute facade, one request of each kind at a
 * time, and reports results through two bool events. Busy flags block repeat requests until a
 * reply of that kind is dispatched. Replies are picked out of the shared response stream by full
 * function name, which SetPlatform builds, so SetPlatform must run first. A successful save
 * replaces the held profile with the copy the server returns.
 */
using System;
using Normeno.SDK.Argo;
using UnityEngine;

public class PlayerProfileLoader
{
	private int _lastSaveTS;
	private bool _isBusySaving;
	private bool _isBusyLoading;
	private PlayerProfileJSON _profile;
	private Platform _platform;
	private String _loadMethod;
	private String _saveMethod;
	
	public event PlayerProfileStatus OnProfileLoadResponse;
	public event PlayerProfileStatus OnProfileSaveResponse;

	public delegate void PlayerProfileStatus(bool success);
	
	public int LastProfileSaveTS { get { return _lastSaveTS; } }
	
	public PlayerProfileJSON PlayerProfile { get { return _profile; } }
	
	/// <summary>
	/// methodName is ignored; the base names are fixed here and prefixed later in SetPlatform.
	/// </summary>
	public PlayerProfileLoader(String methodName)
	{
		_loadMethod = "getUserData";
		_saveMethod = "saveUserData";
	}
	
	public void SetPlatform(Platform platform)
	{
		_platform = platform;
		_loadMethod = _platform.Config.dynamoDbPrefix + "-" + _platform.Config.qualifier + "-" + _loadMethod;
		_saveMethod = _platform.Config.dynamoDbPrefix + "-" + _platform.Config.qualifier + "-" + _saveMethod;
		
		_platform.Execute.OnResponseSuccess += OnResponseSuccess;
		_platform.Execute.OnResponseFailure += OnResponseFailure;
	}
	
	public void SaveProfile(PlayerProfileJSON profile)
	{
		// A save is dropped, with no event, while either a save or a load is in flight. A load
		// checks only its own flag, so it can start during a save.
		if (!_isBusySaving && !_isBusyLoading)
		{
			_isBusySaving = true;
			
			String profileJson = JsonUtility.ToJson(profile);

			_platform.Execute.SaveUserData(profileJson);
		}
	}
	
	public void LoadProfile()
	{
		if (!_isBusyLoading)
		{
			_isBusyLoading = true;
			// PlayerProfile reads null until the load reply arrives.
			_profile = null;
			
			_platform.Execute.GetUserData();
		}
	}
	
	protected void OnResponseSuccess(String sender, String response)
	{
		if (sender == _saveMethod || sender == _loadMethod)
		{
			// A function error arrives as a success carrying an errorMessage key and is turned
			// into the matching failure event, which clears the busy flag.
			if (response.Contains("{\"errorMessage\":")) {
				OnResponseFailure(sender, new Exception("Error in argo message"));
				return;
			}
			if(sender == _saveMethod)
			{
				SaveUserDataResponse jsonResponse = new SaveUserDataResponse();
				try {
					jsonResponse = JsonUtility.FromJson<SaveUserDataResponse>(response);
				}
				catch (ArgumentException e) {
					OnResponseFailure(sender, e);
					return;
				}			
				_lastSaveTS = jsonResponse.ts;
				_profile = jsonResponse.saved.Item;
				DispatchSaveSuccess();
			}
			
			if(sender == _loadMethod)
			{
				UserDataRequest jsonResponse = new UserDataRequest();		
				try {
					jsonResponse = JsonUtility.FromJson<UserDataRequest>(response);
				} catch (ArgumentException e) {
					OnResponseFailure(sender, e);
					return;
				}
				// The decision rests on Count, not on the length of Items; zero means no stored
				// profile.
				if(jsonResponse.result.Count == 0)
				{
					DispatchNoProfile();
				}
				else
				{
					_profile = jsonResponse.result.Items[0];
					DispatchLoadSuccess();	
				}
			}
		}
	}
	
	protected void OnResponseFailure(String sender, Exception exception)
	{
		if(sender == _loadMethod) 
		{
			DispatchLoadFailed();
		}
		
		if(sender == _saveMethod) 
		{
			DispatchSaveFailed();
		}
	}
	
	protected void DispatchLoadSuccess()
	{
		_isBusyLoading = false;
		
		if (OnProfileLoadResponse != null)
		{
			OnProfileLoadResponse.Invoke(true);
		}	
	}
	
	protected void DispatchSaveSuccess()
	{
		_isBusySaving = false;
		
		if (OnProfileSaveResponse != null)
		{
			OnProfileSaveResponse.Invoke(true);
		}	
	}
	
	protected void DispatchSaveFailed()
	{
		_isBusySaving = false;
		
		if (OnProfileSaveResponse != null)
		{
			OnProfileSaveResponse.Invoke(false);
		}	
	}
	
	protected void DispatchLoadFailed()
	{
		_isBusyLoading = false;
		
		if (OnProfileLoadResponse != null)
		{
			OnProfileLoadResponse.Invoke(false);
		}	
	}
	
	protected void DispatchNoProfile()
	{
		// To listeners this looks the same as a failed load: both clear the load flag and send
		// false.
		_isBusyLoading = false;
		
		if (OnProfileLoadResponse != null)
		{
			OnProfileLoadResponse.Invoke(false);
		}	
	}
}
