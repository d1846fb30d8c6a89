/*
 * Declares the callback delegates and the contract of the sign-in and cloud-save back end. Callers
 * store data with save, start a sync, and add or remove provider tokens. They learn the outcomes
 * through the four events.
 */
using System.Collections.Generic;
using Amazon.CognitoSync.SyncManager;

namespace Normeno.SDK.Argo.Auth
{
    public delegate void SyncSuccess(object sender, SyncSuccessEventArgs e);
    public delegate void SyncFailure(object sender, SyncFailureEventArgs e);
    /// <summary>
    /// When no dataset names are passed, the list defaults to null.
    /// </summary>
    public delegate void DatasetResult(List<string> datasetNames = null);
    public delegate void SyncError(List<SyncConflict> conflicts);

    /// <summary>
    /// Sign-in and cloud save back end behind AuthFacade.
    /// </summary>
    public interface IAuthAdapter
    {
        event SyncSuccess OnSyncSuccess;
        event SyncFailure OnSyncFailure;
        event DatasetResult OnDatasetChange;
        event SyncError OnSyncConflict;

        /// <summary>
        /// The dictionary is optional and defaults to null.
        /// </summary>
        void save(Dictionary<string, string> dictionary = null);
        void sync();
        void logout();
        void addToken(string providerName, string tokenString);
        void removeToken(string providerName);
    }
}
