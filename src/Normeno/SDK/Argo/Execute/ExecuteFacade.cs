/*
 * Names the backend functions and turns each request into a call on an IExecuteAdapter with a JSON
 * payload. Replies from the adapter are re-raised unchanged to every subscriber, with sender set
 * to whatever name the adapter reports, so each listener must pick out its own replies by name.
 */
using System;
using UnityEngine;

namespace Normeno.SDK.Argo.Execute
{
    public class ExecuteFacade
	{
		/// <summary>
		/// These are base names only; LambdaAdapter adds the dynamoDbPrefix-qualifier prefix before
		/// invoking.
		/// </summary>
		public const string GET_APP_CONFIG = "getConfig";
		public const string GET_USER_DATA = "getUserData";
		public const string SAVE_USER_DATA = "saveUserData";
		public const string VALIDATE_RECEIPT = "validateReceipt";
		public const string GET_LEADERBOARD = "getLeaderboard";


		#region Members

		protected IExecuteAdapter lambdaAdapter;

		#endregion


		#region Constructors

		public ExecuteFacade(IExecuteAdapter lambdaAdapter)
		{
			this.lambdaAdapter = lambdaAdapter;
			// Listeners are attached in the constructor, so replies are forwarded from the very
			// first call.
			AddListeners();
		}

		#endregion


		#region Events

		public event ResponseSuccess OnResponseSuccess;
		public event ResponseFailure OnResponseFailure;

		public delegate void ResponseSuccess(string sender, string response);
		public delegate void ResponseFailure(string sender, Exception exception);

		#endregion


		#region Listeners

		protected void AddListeners()
		{
			lambdaAdapter.OnResponseSuccess += HandleResponseSuccess;
			lambdaAdapter.OnResponseFailure += HandleResponseFailure;
		}

		#endregion


		#region Method Proxies

		public void GetAppConfig()
		{
			lambdaAdapter.call(ExecuteFacade.GET_APP_CONFIG, "{}");
		}

		public void GetUserData()
		{
			lambdaAdapter.call(ExecuteFacade.GET_USER_DATA, "{}");
		}

		public void SaveUserData(string userDataJson)
		{
			lambdaAdapter.call(ExecuteFacade.SAVE_USER_DATA, userDataJson);
		}

		public void ValidateReceipt(string receiptJson)
		{
			lambdaAdapter.call(ExecuteFacade.VALIDATE_RECEIPT, receiptJson);
		}

		public void GetLeaderboard(string levelName=null, int limit = 0)
		{
			// Example: GetLeaderboard() sends {}, and GetLeaderboard("l1", 10) sends
			// {"level":"l1","limit":10}. A limit of 0 or less leaves limit at 0 in the JSON.
			if (levelName == null)
			{
				lambdaAdapter.call(ExecuteFacade.GET_LEADERBOARD, "{}");
			}
			else
			{
				LeaderboardRequest request = new LeaderboardRequest ();
				request.level = levelName;
				if (limit > 0) {
					request.limit = limit;
				}
				lambdaAdapter.call(ExecuteFacade.GET_LEADERBOARD, JsonUtility.ToJson(request));
			}
		}

		#endregion


		#region Forwarding Event Handlers

		protected void HandleResponseSuccess(string sender, string response)
		{
			if (OnResponseSuccess != null)
			{
				OnResponseSuccess(sender, response);
			}
		}

		protected void HandleResponseFailure(string sender, Exception exception)
		{
			if (OnResponseFailure != null)
			{
				OnResponseFailure(sender, exception);
			}
		}
	
		#endregion
		
	}
}
