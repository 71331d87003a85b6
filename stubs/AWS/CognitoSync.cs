// Stands in for the AWS Mobile SDK for Unity v2, Cognito Identity and Cognito Sync (RegionEndpoint, CognitoAWSCredentials,
// AmazonCognitoSyncConfig, CognitoSyncManager, Dataset, ...) and the Cognito server: each identity's datasets are kept in
// memory for the process, shared by every manager. An identity is the pool's Facebook user (from a token Facebook
// issued) or, with no login, this device's unauthenticated one. Synchronize pushes the local changes, takes the
// server's records and raises OnSyncSuccess, or OnSyncFailure when the login token is not valid.
using System;
using System.Collections.Generic;
using System.Linq;
using Amazon.CognitoIdentity;

namespace Amazon
{
    public class RegionEndpoint
    {
        public static readonly RegionEndpoint USEast1 = new RegionEndpoint();
    }
}

namespace Amazon.CognitoIdentity
{
    public class CognitoAWSCredentials
    {
        readonly string identityPoolId;
        readonly Dictionary<string, string> logins = new Dictionary<string, string>();

        public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region) { this.identityPoolId = identityPoolId; }

        public void AddLogin(string providerName, string token) { logins[providerName] = token; }

        internal string GetIdentityId()
        {
            // Here the identity ID is built from the pool ID and the login, unlike Cognito, where
            // the service issues its own region-prefixed identity IDs.
            if (!logins.TryGetValue("graph.facebook.com", out var token)) return identityPoolId + ":unauthenticated";
            var user = FB.UserOf(token);
            if (user == null) throw new UnauthorizedAccessException("Invalid login token.");
            return identityPoolId + ":facebook:" + user.Id;
        }
    }
}

namespace Amazon.CognitoSync
{
    public class AmazonCognitoSyncConfig { public RegionEndpoint RegionEndpoint { get; set; } }
}

namespace Amazon.CognitoSync.SyncManager
{
    public class CognitoSyncManager
    {
        readonly CognitoAWSCredentials credentials;

        public CognitoSyncManager(CognitoAWSCredentials credentials, AmazonCognitoSyncConfig config) { this.credentials = credentials; }

        public Dataset OpenOrCreateDataset(string datasetName) { return new Dataset(datasetName, credentials); }
    }

    public class DatasetMetadata { public string DatasetName { get; internal set; } }

    public class Record
    {
        public string Key { get; internal set; }
        public string Value { get; internal set; }
    }

    public class SyncConflict
    {
        Record remoteRecord;

        /// <summary>
        /// remoteRecord is never set in this stub, so this gives null, unlike the SDK, where it
        /// returns the conflicting remote record.
        /// </summary>
        public Record ResolveWithRemoteRecord() { return remoteRecord; }
    }

    public class SyncSuccessEvent : EventArgs { }

    public class SyncFailureEvent : EventArgs { public Exception Exception { get; set; } }

    public class Dataset
    {
        public delegate bool DatasetDeletedDelegate(Dataset dataset);

        static readonly Dictionary<string, Dictionary<string, string>> server = new Dictionary<string, Dictionary<string, string>>();

        readonly CognitoAWSCredentials credentials;
        readonly Dictionary<string, string> local = new Dictionary<string, string>();
        readonly HashSet<string> changed = new HashSet<string>();

        public DatasetDeletedDelegate OnDatasetDeleted;
        public event EventHandler<SyncSuccessEvent> OnSyncSuccess;
        public event EventHandler<SyncFailureEvent> OnSyncFailure;

        internal Dataset(string datasetName, CognitoAWSCredentials credentials)
        {
            Metadata = new DatasetMetadata { DatasetName = datasetName };
            this.credentials = credentials;
        }

        public DatasetMetadata Metadata { get; private set; }

        public string Get(string key)
        {
            local.TryGetValue(key, out var value);
            return value;
        }

        public IDictionary<string, string> GetAll() { return local.Where(r => r.Value != null).ToDictionary(r => r.Key, r => r.Value); }

        public void Put(string key, string value)
        {
            local[key] = value;
            changed.Add(key);
        }

        public void Remove(string key) { Put(key, null); }

        public void Resolve(List<Record> remoteRecords)
        {
            foreach (var record in remoteRecords) Put(record.Key, record.Value);
        }

        /// <summary>
        /// This stub syncs at once and lets every local change overwrite the server's record,
        /// unlike the SDK, which syncs asynchronously and raises OnSyncConflict for records changed
        /// on both sides.
        /// </summary>
        public void Synchronize()
        {
            string identityId;
            try { identityId = credentials.GetIdentityId(); }
            catch (Exception e)
            {
                if (OnSyncFailure != null) OnSyncFailure(this, new SyncFailureEvent { Exception = e });
                return;
            }
            string id = identityId + "/" + Metadata.DatasetName;
            if (!server.TryGetValue(id, out var remote)) server[id] = remote = new Dictionary<string, string>();
            foreach (var key in changed)
            {
                if (local[key] == null) remote.Remove(key);
                else remote[key] = local[key];
            }
            changed.Clear();
            local.Clear();
            foreach (var record in remote) local[record.Key] = record.Value;
            if (OnSyncSuccess != null) OnSyncSuccess(this, new SyncSuccessEvent());
        }
    }
}
