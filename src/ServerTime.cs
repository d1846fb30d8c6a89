/*
 * Estimates server time from a server timestamp plus Unity's unscaled play time. SetPlatform
 * prefixes the method name and subscribes to platform replies. Each reply without an error resets
 * the stored offset, marks the clock ready and raises OnTimeRefresh.
 */
using Normeno.SDK.Argo;
using UnityEngine;


public class ServerTime {

	Platform _platform;
	string _methodName;
	int _awsTimeOffset;
	
	public bool IsReady;

	public ServerTime(string methodName)
	{
		_methodName = methodName;
	}

	public void SetPlatform(Platform platform)
	{
		_platform = platform;
		_methodName = _platform.Config.dynamoDbPrefix + "-" + _platform.Config.qualifier + "-" + _methodName;
		_platform.Execute.OnResponseSuccess += OnResponseSuccess;
		
	}

	protected void OnResponseSuccess(string sender, string response)
	{
		if (response.Contains("{\"errorMessage\":"))
		{
			return;
		}
		GenericResponse genResp = JsonUtility.FromJson<GenericResponse>(response);

		// Play time is truncated to whole units; ts 1000 at 12.7 gives offset 988, so
		// EstimatedTime reads 1008 at 20.2.
		_awsTimeOffset = genResp.ts - (int)Time.unscaledTime;

		DispatchTimeRefresh();
	}

	public int EstimatedTime
	{
		get
		{
			return (int)Time.unscaledTime + _awsTimeOffset;
		}
	}

	public event ServerTimeStatus OnTimeRefresh;

	public delegate void ServerTimeStatus();

	protected void DispatchTimeRefresh()
	{
		IsReady = true;
		if (OnTimeRefresh != null)
		{
			OnTimeRefresh();
		}
	}
}
