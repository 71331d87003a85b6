/*
 * Keeps one player data record in a Cognito Sync dataset, signed in either unauthenticated or with
 * a Facebook token. Init builds the credentials and the sync manager, then opens the dataset and
 * hooks its events. Saves and loads both call Synchronize and get their result later through the
 * success or failure handler, which calls the callbacks stored by the latest calls.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Amazon.CognitoSync.SyncManager;
using Amazon.CognitoIdentity;
using Amazon;
using Amazon.CognitoSync;

public class DataSyncAWS : MonoBehaviour 
{
	/// <summary>
	/// Set in Start to the most recent instance and not cleared on destroy.
	/// </summary>
	public static DataSyncAWS instance;

	public string IDENTITY_POOL_ID = string.Empty;
	// Region for Cognito Identity service calls. For example RegionEndpoint.USEast1
	public RegionEndpoint ENDPOINT = RegionEndpoint.USEast1;
	
	private CognitoAWSCredentials m_credentials;
	private CognitoSyncManager m_syncManager;
	private Dataset m_data;

	/// <summary>
	/// When true, a sync success is ignored and no callback runs.
	/// </summary>
	private bool m_mergeInCourse = false;

	private Action<bool, string> m_callback;
	private Action<bool> m_syncDataCompleted;

	private void Start() 
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
		if(!string.IsNullOrEmpty(FB.AccessToken))
			InitWithFacebook(FB.AccessToken);
	}

	public void InitUnauth()
	{
		try 
		{
			Init(null, null);
		}
		catch (Exception ex) 
		{
			Debug.LogException(ex);
		}
	}

	public void InitWithFacebook(string fbAccessToken)
	{
		try 
		{
			Init("graph.facebook.com", fbAccessToken);
		}
		catch (Exception ex) 
		{
			Debug.LogException(ex);
		}
	}

	/// <summary>
	/// Throws when IDENTITY_POOL_ID is empty; both public initializers catch and log that, which
	/// leaves m_data unset, so loading and saving need a successful Init first. A null token adds
	/// no login, so the identity is unauthenticated.
	/// </summary>
	private void Init(string authProvider, string accessToken) 
	{
		enabled = true;
		if (string.IsNullOrEmpty(IDENTITY_POOL_ID))
			throw new NotSupportedException("Please setup your the identity pool id in SceneController");
		m_credentials = new CognitoAWSCredentials(IDENTITY_POOL_ID, ENDPOINT);
		if (accessToken != null)
			m_credentials.AddLogin(authProvider, accessToken);
		m_syncManager = new CognitoSyncManager(m_credentials, new AmazonCognitoSyncConfig{ RegionEndpoint = ENDPOINT });
		InitializeDataSet();
	}

	private void InitializeDataSet () 
	{
		m_data = m_syncManager.OpenOrCreateDataset (Controller.DATA_SET_NAME);
		m_data.OnSyncSuccess += m_data_OnSyncSuccess;
		m_data.OnSyncFailure += m_data_OnSyncFailure;
		m_data.OnDatasetDeleted = HandlerDataDeleted;
	}

	public void LoadFromDataset(Action<bool, string> callback)
	{
		m_callback = callback;
		m_data.Synchronize();
	}

	public void SaveToDataset(string data, Action<bool> callback)
	{
		m_syncDataCompleted = callback;
		m_data.Put(Controller.DATA_SET_NAME, data);
		m_data.Synchronize();
	}

	/// <summary>
	/// Logs the deleted dataset's name and returns true to the sync manager.
	/// </summary>
	private bool HandlerDataDeleted (Dataset dataset) 
	{
		Debug.LogError(dataset.Metadata.DatasetName + " Dataset has been deleted - Delete user data!! ");
		return true;
	}

	/// <summary>
	/// Resolves every conflict by taking the remote record, then passes all of them to the dataset
	/// in one Resolve call.
	/// </summary>
	private bool synConflicted (Dataset dataset, List<SyncConflict> conflicts) 
	{
		if(dataset.Metadata != null)
			Debug.LogWarning("Sync conflict " + dataset.Metadata.DatasetName);
		else
			Debug.LogWarning("Sync conflict");

		var recordsToResolve = new List<Record> ();
		foreach (var conflict in conflicts) 
		{
			recordsToResolve.Add(conflict.ResolveWithRemoteRecord());
		}
		dataset.Resolve(recordsToResolve);
		return true;
	}

	/// <summary>
	/// Calls both stored callbacks with failure, since either a load or a save may have started
	/// this sync.
	/// </summary>
	private void m_data_OnSyncFailure(object sender, SyncFailureEvent e)
	{
		Dataset dataset = sender as Dataset;
		Debug.LogError("Sync failed for dataset '" + dataset.Metadata.DatasetName + "'");
		Debug.LogError(e.Exception.GetType() + ": " + e.Exception.Message);
		if(m_callback != null)
			m_callback(false, string.Empty);
		if(m_syncDataCompleted != null)
			m_syncDataCompleted(false);
	}

	private void m_data_OnSyncSuccess(object sender, SyncSuccessEvent e)
	{
		if(m_mergeInCourse)
			return;
		Dataset dataset = sender as Dataset;
		// Removes every key shorter than three characters before reporting.
		foreach(string key in dataset.GetAll().Keys)
		{
			if(key.Length < 3)
				dataset.Remove(key);
		}
		// The save callback runs before the load callback, and neither is cleared, so later syncs
		// invoke them again.
		if(m_syncDataCompleted != null)
			m_syncDataCompleted(true);
		if(m_callback != null)
		{
			// A missing record is reported as a failed load with an empty string.
			if(dataset.Get(Controller.DATA_SET_NAME) != null)
				m_callback(true, dataset.Get(Controller.DATA_SET_NAME));
			else
				m_callback(false, string.Empty);
		}
	}
}
