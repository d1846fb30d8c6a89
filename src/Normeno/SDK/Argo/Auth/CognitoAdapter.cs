/*
 * Implements IAuthAdapter over Cognito Sync with a single dataset named PlayerInfo, opened when
 * the adapter is built. Saves write to that dataset locally and sync pushes them and pulls remote
 * changes. The dataset's callbacks become the adapter's events, and conflicts are settled here
 * before the sync goes on. logout wipes local Cognito data and then syncs.
 */
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.CognitoSync;
using Amazon.CognitoSync.SyncManager;
using Amazon.Runtime;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Normeno.SDK.Argo.Auth
{
	public class CognitoAdapter : IAuthAdapter
	{
		// Constants
		public const string DEFAULT_DATASET = "PlayerInfo";
		
		// Fields
		private Dataset playerInfo;
		private RegionEndpoint region;
		private CognitoAWSCredentials credentials;
		private CognitoSyncManager syncManager;
		
		public CognitoAdapter (RegionEndpoint region, CognitoAWSCredentials credentials) 
		{
			this.region = region;
			this.credentials = credentials;
			
			// initialize must run first because the listeners attach to the dataset it opens.
			this.initialize();
			this.addDatasetEventListeners();

		}

		#region Events

		// Events
		public event SyncSuccess OnSyncSuccess;
		public event SyncFailure OnSyncFailure;
		
		public event DatasetResult OnDatasetChange;
		public event SyncError OnSyncConflict;

		#endregion
		
		#region IAuthAdapter Implementation

		public void save(Dictionary<string, string> dictionary = null)
		{
			// A null dictionary does nothing, so save followed by sync amounts to a plain sync.
			if (dictionary != null)
			{
				playerInfo.PutAll (dictionary);
			}
		}

		public void sync()
		{
			// The call is asynchronous: the outcome arrives later through the dataset's success or
			// failure callback, not from this call.
			playerInfo.SynchronizeAsync();
		}

		public void logout()
		{
			syncManager.WipeData ();
			// The sync after WipeData raises the sync events again, so a listener waiting on a
			// logout-triggered sync sees a second one.
			sync();
		}

		public void addToken(string providerName, string tokenString)
		{
			try
			{
				// Errors are logged and not rethrown, so callers cannot tell that the login was
				// not added.
				credentials.AddLogin(providerName, tokenString);
			}
			catch (Exception e)
			{
				Debug.Log(e.Message);
			}
		}
		
		public void removeToken(string providerName)
		{
			try
			{
				credentials.RemoveLogin(providerName);
			}
			catch (Exception e)
			{
				Debug.Log(e.Message);
			}
		}

		#endregion
		

		// Initialize
		protected void initialize() 
		{
			this.syncManager = new CognitoSyncManager (credentials, new AmazonCognitoSyncConfig { RegionEndpoint = region });
			playerInfo = this.syncManager.OpenOrCreateDataset (DEFAULT_DATASET);

		}
	
		// Methods
		protected void addDatasetEventListeners()
		{
			playerInfo.OnSyncSuccess += HandleSyncSuccess;
			playerInfo.OnSyncFailure += HandleSyncFailure;
			
			// These three callbacks are assigned rather than added, so each replaces any callback
			// already on the dataset; the two sync events use += and leave other handlers in
			// place.
			playerInfo.OnSyncConflict = HandleSyncConflict;
			playerInfo.OnDatasetMerged = HandleDatasetMerged;
			playerInfo.OnDatasetDeleted = HandleDatasetDeleted;
		}
		
		// Presenter
		private bool HandleDatasetDeleted (Dataset dataset)
		{
			if (OnDatasetChange != null)
			{
				// A deletion is reported without names, so listeners cannot tell which dataset
				// went.
				OnDatasetChange(null);
			}
			
			return true;
		}
		
		public bool HandleDatasetMerged (Dataset dataset, List<string> datasetNames)
		{
			if (OnDatasetChange != null)
			{
				OnDatasetChange(datasetNames);
			}
			
			return true;
		}
		
		private bool HandleSyncConflict (Dataset dataset, List<SyncConflict> conflicts)
		{
			if (OnSyncConflict != null)
			{
				// Listeners hear about the conflicts before they are resolved, but they cannot
				// change the outcome, which is decided just below.
				OnSyncConflict(conflicts);
			}
			
			// On conflict, this implementation just resolves with the remote copy (the copy in cloud will win)
			List<Record> resolvedRecords = new List<Record> ();
			foreach (SyncConflict conflict in conflicts)
			{
				resolvedRecords.Add (conflict.ResolveWithRemoteRecord ());
			}
			
			// Resolve the conflict by replacing conflicting records in the dataset and flushing pending puts.(Enables the synchronize call to trigger a successful service call)
			dataset.Resolve (resolvedRecords);
			
			return true;
		}		
		
		private void HandleSyncSuccess(object sender, SyncSuccessEventArgs e)
		{
			if (OnSyncSuccess != null)
			{
				OnSyncSuccess (sender, e);
			}
			
			Dataset dataset = sender as Dataset;
			if(dataset.Metadata != null)
			{
				UnityEngine.Debug.Log("Successfully synced for dataset: " + dataset.Metadata);
			}
			else
			{
				UnityEngine.Debug.Log("Successfully synced for dataset");
			}
			
			if(dataset == playerInfo)
			{
			}
		}
		
		private void HandleSyncFailure(object sender, SyncFailureEventArgs e)
		{
			if (OnSyncFailure != null)
			{
				OnSyncFailure (sender, e);
			}
			
			Dataset dataset = sender as Dataset;
			// The dataset name is logged when metadata exists, otherwise an empty string. The
			// exception is then logged twice, once as its message and once with its stack.
			UnityEngine.Debug.Log("Sync failed for dataset : " + (dataset.Metadata != null ? dataset.Metadata.DatasetName : string.Empty));
			UnityEngine.Debug.Log(e.Exception.Message);
			UnityEngine.Debug.LogException(e.Exception);
			
		}
	}
}
