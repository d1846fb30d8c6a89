/*
 * Fetches the remote game config through the platform's execute facade and reports the outcome
 * through one bool event. SetPlatform must run first: it builds the full function name and
 * subscribes to the shared response events, and LoadGameConfig uses the platform it stores. Every
 * response on the facade reaches every subscriber, so replies are matched by function name and all
 * others are ignored.
 */
using System;
using Normeno.SDK.Argo;
using Normeno.SDK.Argo.Execute;
using UnityEngine;


public class GameConfigLoader
{
	private GameConfigJSON _config;
	private Platform _platform;
	private String _methodName;
	
	public event GameConfigAction OnGameConfigResponse;
	public delegate void GameConfigAction(bool success);
	
	public GameConfigJSON GameConfig { get { return _config; } }
	
	
	public GameConfigLoader(String methodName)
	{
		_methodName = methodName;
	}
	
	public void SetPlatform(Platform platform)
	{
		_platform = platform;
		// Example: prefix game and qualifier dev give game-dev-getConfig, the same FunctionName
		// that LambdaAdapter sends. Calling this twice would add the prefix again and subscribe
		// twice.
		_methodName = _platform.Config.dynamoDbPrefix + "-" + _platform.Config.qualifier + "-" + _methodName;
		
		_platform.Execute.OnResponseSuccess += OnResponseSuccess;
		_platform.Execute.OnResponseFailure += OnResponseFailure;
	}
	
	public void LoadGameConfig()
	{
		// GameConfig reads null from here until a successful reply arrives.
		_config = null;
		
		_platform.Execute.GetAppConfig();
	}
	
	protected void OnResponseSuccess(string sender, string response)
	{
		if(sender == _methodName)
		{
			
			if (response.Contains("{\"errorMessage\":"))
			{
				OnResponseFailure(sender, new Exception("Error in argo message"));
				return;
			}
			
			GameConfigResponse jsonResponse = new GameConfigResponse();
			
			try {
				jsonResponse = JsonUtility.FromJson<GameConfigResponse>(response);
			}
			catch (ArgumentException e) {
				OnResponseFailure(sender, e);
				return;
			}
			
			// An empty result reports false, the same as a failure.
			if (jsonResponse.result.Items.Length == 0)
			{
				DispatchNoConfig();
				return;
			}
			_config = jsonResponse.result.Items[0].config;
			
			DispatchConfigReceived();
		}
	}
	
	protected void OnResponseFailure(string sender, Exception exception)
	{
		if(sender == _methodName)
		{
			DispatchNoConfig();
		}
	}
	
	protected void DispatchConfigReceived()
	{
		if (OnGameConfigResponse != null) 
		{
			OnGameConfigResponse(true);
		}
	}
	
	protected void DispatchNoConfig()
	{
		if (OnGameConfigResponse != null) 
		{
			OnGameConfigResponse(false);
		}
	}
}
