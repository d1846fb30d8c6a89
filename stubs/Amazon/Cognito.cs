// Stand-in for the AWS SDK's Cognito identity and sync: logins are logged, datasets live in memory and always sync.
using System;
using System.Collections.Generic;
using Amazon.CognitoIdentity;
using UnityEngine;

namespace Amazon.CognitoIdentity
{
    public class CognitoAWSCredentials
    {
        /// <summary>
        /// Both arguments are ignored, unlike the SDK, which builds credentials from this identity
        /// pool and region.
        /// </summary>
        public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region) { }

        public void AddLogin(string providerName, string token)
        {
            Debug.Log("[Cognito] login " + providerName);
        }

        public void RemoveLogin(string providerName)
        {
            Debug.Log("[Cognito] logout " + providerName);
        }
    }
}

namespace Amazon.CognitoSync
{
    public class AmazonCognitoSyncConfig
    {
        public RegionEndpoint RegionEndpoint { get; set; }
    }
}

namespace Amazon.CognitoSync.SyncManager
{
    public class CognitoSyncManager
    {
        private readonly List<Dataset> datasets = new List<Dataset>();

        public CognitoSyncManager(CognitoAWSCredentials credentials, AmazonCognitoSyncConfig config) { }

        public Dataset OpenOrCreateDataset(string datasetName)
        {
            Dataset dataset = datasets.Find(d => d.Metadata.DatasetName == datasetName);
            if (dataset == null)
            {
                dataset = new Dataset(datasetName);
                datasets.Add(dataset);
            }
            return dataset;
        }

        public void WipeData()
        {
            // Clears each dataset's records but keeps the datasets themselves, while the SDK's
            // WipeData also drops dataset metadata and the cached identity.
            datasets.ForEach(d => d.Records.Clear());
            Debug.Log("[Cognito] local data wiped");
        }
    }

    /// <summary>
    /// Records kept in memory; every sync succeeds on the next frame.
    /// </summary>
    public class Dataset
    {
        public delegate bool SyncConflictDelegate(Dataset dataset, List<SyncConflict> conflicts);
        public delegate bool DatasetMergedDelegate(Dataset dataset, List<string> datasetNames);
        public delegate bool DatasetDeletedDelegate(Dataset dataset);

        internal readonly Dictionary<string, string> Records = new Dictionary<string, string>();

        public event EventHandler<SyncSuccessEventArgs> OnSyncSuccess;
        public event EventHandler<SyncFailureEventArgs> OnSyncFailure;
        public SyncConflictDelegate OnSyncConflict;
        public DatasetMergedDelegate OnDatasetMerged;
        public DatasetDeletedDelegate OnDatasetDeleted;

        public DatasetMetadata Metadata { get; private set; }

        internal Dataset(string name)
        {
            Metadata = new DatasetMetadata(name);
        }

        public void PutAll(IDictionary<string, string> values)
        {
            foreach (KeyValuePair<string, string> pair in values)
            {
                Records[pair.Key] = pair.Value;
            }
        }

        public void Resolve(List<Record> remoteRecords)
        {
            remoteRecords.ForEach(r => Records[r.Key] = r.Value);
        }

        /// <summary>
        /// Always succeeds without contacting the service, so OnSyncFailure and the conflict, merge
        /// and delete callbacks never fire here, unlike the SDK.
        /// </summary>
        public void SynchronizeAsync()
        {
            StandIn.Later(() =>
            {
                Debug.Log("[Cognito] synced " + Metadata.DatasetName + " (" + Records.Count + " records)");
                OnSyncSuccess?.Invoke(this, new SyncSuccessEventArgs());
            });
        }
    }

    public class DatasetMetadata
    {
        public string DatasetName { get; private set; }

        internal DatasetMetadata(string name)
        {
            DatasetName = name;
        }

        public override string ToString()
        {
            return DatasetName;
        }
    }

    public class Record
    {
        public string Key { get; private set; }
        public string Value { get; private set; }

        public Record(string key, string value)
        {
            Key = key;
            Value = value;
        }
    }

    public class SyncConflict
    {
        internal Record RemoteRecord { get; set; }

        public Record ResolveWithRemoteRecord()
        {
            return RemoteRecord;
        }
    }

    public class SyncSuccessEventArgs : EventArgs { }

    public class SyncFailureEventArgs : EventArgs
    {
        public Exception Exception { get; internal set; }
    }
}
