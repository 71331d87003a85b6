/*
 * Lazy singleton that sends WWW requests and reports each result through a NetworkCallback; every
 * public send method starts the same coroutine, which waits for the request and then calls the
 * callback once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NetworkManager : MonoBehaviour
{

	private static NetworkManager m_instance;

	public static NetworkManager instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = FindObjectOfType<NetworkManager>();
				if (m_instance == null)
				{
					// When the scene has no instance, creates a GameObject that carries the
					// component.
					m_instance = new GameObject ("__NetworkManager", typeof(NetworkManager))
						.GetComponent<NetworkManager> ();
				}
			}
			return m_instance;
		}
	}

	public void Post(string url, Dictionary<string, string> data, System.Action<NetworkCallback> callback)
	{
		var form = new WWWForm ();

		foreach (var kv in data)
			form.AddField (kv.Key, kv.Value);

		var www = new WWW (url, form);

		StartCoroutine (Post (www, callback));
	}

	/// <summary>
	/// Without a form, WWW issues a GET request.
	/// </summary>
	public void Post(string url, System.Action<NetworkCallback> callback)
	{

		var www = new WWW (url);

		StartCoroutine (Post (www, callback));
	}

	public void PostBinay(string url, string key, byte[] data, System.Action<NetworkCallback> callback)
	{
		var form = new WWWForm ();
		// The key is used as both the form field name and the file name.
		form.AddBinaryData (key, data, key);

		var www = new WWW (url, form);

		StartCoroutine (Post (www, callback));
	}

	private IEnumerator Post(WWW www, System.Action<NetworkCallback> callback)
	{
		yield return www;

		NetworkCallback returnValue = new NetworkCallback ();

		if (string.IsNullOrEmpty (www.error)) 
		{
			returnValue.success = true;
			returnValue.message = www.text;
			returnValue.data = www.bytes;
		} 
		else
		{
			// On error, data stays null and message holds the error text.
			returnValue.message = www.error;
			returnValue.success = false;
		}

		// The callback must not be null.
		callback.Invoke (returnValue);
	}
}

public class NetworkCallback
{
	public string message { get; set; }

	public bool success { get; set; }

	public byte[] data { get; set; }
}
