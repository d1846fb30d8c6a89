/*
 * Wraps an IAuthAdapter behind login, save, logout and reset calls and relays the adapter's sync
 * and dataset events to its own subscribers. The authenticated flag is set by these calls
 * themselves, not by sync results. Logout attaches one-shot handlers to the adapter so that the
 * wipe runs only after the sync it starts has finished.
 */
using Amazon.CognitoSync.SyncManager;
using System.Collections.Generic;

namespace Normeno.SDK.Argo.Auth
{
	public class AuthFacade
	{
		public const string PROVIDER_FACEBOOK = "graph.facebook.com";
		private bool _isAuthenticated;

		public bool isAuthenticated { get { return this._isAuthenticated; } }

		private IAuthAdapter adapter;


		public AuthFacade(IAuthAdapter adapter)
		{
			this.adapter = adapter;
			this._isAuthenticated = false;
			AddListeners ();
		}

		#region Events

		public event SyncSuccess OnSyncSuccess;
		public event SyncFailure OnSyncFailure;
		
		public event DatasetResult OnDatasetChange;
		public event SyncError OnSyncConflict;
		
		public delegate void DatasetResult(List<string> datasetNames=null);
		public delegate void SyncError(List<SyncConflict> conflicts);
		public delegate void SyncFailure(object sender, SyncFailureEventArgs e);
		public delegate void SyncSuccess(object sender, SyncSuccessEventArgs e);

		#endregion

		#region Proxies

		protected void AddListeners()
		{
			adapter.OnDatasetChange += HandleDatasetChange;
			adapter.OnSyncConflict += HandleSyncConflict;
			adapter.OnSyncSuccess += HandleSyncSuccess;
			adapter.OnSyncFailure += HandleSyncFailure;
		}

		public void LoginWithFacebook(string tokenString)
		{
			// The token is added before the sync so that the sync runs with that login. With
			// CognitoAdapter the flag still turns true if adding the token fails, because that
			// adapter logs the error and swallows it.
			adapter.addToken(PROVIDER_FACEBOOK, tokenString);
			adapter.sync();
			this._isAuthenticated = true;
		}

		public void Save(Dictionary<string, string> dataset = null)
		{
			// With a null dataset nothing is stored locally and only the sync runs.
			adapter.save(dataset);
			adapter.sync();
		}

		/// <summary>
		/// Syncs before wiping so that pending local changes are pushed first: the wipe waits for
		/// the sync to end. AuthReset skips this and discards them.
		/// </summary>
		public void Logout()
		{
			adapter.OnSyncSuccess += LogoutAfterSync;
			adapter.OnSyncFailure += LogoutAfterFailedSync;
			adapter.sync();
			this._isAuthenticated = false;
		}

		protected void LogoutAfterSync(object sender, SyncSuccessEventArgs e)
		{
			// Both one-shot handlers are removed before logout because CognitoAdapter.logout syncs
			// again, and that sync would otherwise run this handler a second time.
			adapter.OnSyncSuccess -= LogoutAfterSync;
			adapter.OnSyncFailure -= LogoutAfterFailedSync;
			adapter.logout();
		}

		protected void LogoutAfterFailedSync(object sender, SyncFailureEventArgs e)
		{
			// LogoutAfterSync ignores its event args, so null is passed.
			LogoutAfterSync(sender, null);
		}

		public void AuthReset()
		{
			adapter.logout();
			this._isAuthenticated = false;
		}

		#endregion

		protected void HandleDatasetChange(List<string> datasetNames = null)
		{
			if (OnDatasetChange != null)
			{
				OnDatasetChange(datasetNames);
			}
		}

		protected void HandleSyncConflict(List<SyncConflict> conflicts)
		{
			if (OnSyncConflict != null)
			{
				OnSyncConflict(conflicts);
			}
		}

		protected void HandleSyncSuccess(object sender, SyncSuccessEventArgs e)
		{
			if (OnSyncSuccess != null)
			{
				OnSyncSuccess (sender, e);
			}
		}

		protected void HandleSyncFailure(object sender, SyncFailureEventArgs e)
		{
			if (OnSyncFailure != null)
			{
				OnSyncFailure (sender, e);
			}
		}
	
	}
}
