using System;
using System.IO;
using System.Net;
using UnityEngine;
using System.Text;
using System.Security.Cryptography;
using System.Globalization;

/// <summary>
/// Sends blob storage requests signed with the SharedKey scheme. Both calls block the calling
/// thread until the service responds.
/// </summary>
public class AzureBridge : MonoBehaviour 
{



	public string GetBlob(string blobToGet)
	{
		// Define constants.
		const string methodName = "GET";
		var container = AzureStorageConstants.container;
		var Account = AzureStorageConstants.Account;
		// The version and date below go into both the signed string and the request headers. The
		// two copies must match exactly, or the service rejects the signature.
		var xmsversion = "2009-09-19";
		// The "R" format with the invariant culture gives an RFC 1123 date whose day and month
		// names do not depend on the device locale.
		var date = DateTime.UtcNow.ToString("R", CultureInfo.InvariantCulture);
		
		// Construct the blob endpoint from the account name and container name.
		var blobEndpoint = string.Format("{0}/{1}", container, blobToGet);
		
		// Construct the canonicalized string for signing by including the HTTP verb, 
		// any Content-Encoding, Content-Language, Content-Length, Content-MD5, Content-Type, Date, If-Modified-Since, 
		// If-Match, If-None-Match, If-Unmodified-Since, and Range headers and two custom ms-* headers, 
		// namely ms-date and ms-version. Canonicalization requires that the headers be listed in lexicographical order. 
		// Elements of the canonicalized string are separated by newline (\n) characters.  
		var canonicalizedString = string.Format(
			"{3}\n\n\n\n\n\n\n\n\n\n\n\n{0}\n{1}\n{2}" 
			// http date
			,string.Format("x-ms-date:{0}", date),
			
			// Version
			string.Format("x-ms-version:{0}", xmsversion),
			
			// URI to blob
			string.Format("/{0}/{1}",Account,blobEndpoint), methodName
			);
			

		
		// Create an authorization header using the SharedKey authentication scheme
		string authorizationHeader = CreateAuthorizationHeader(canonicalizedString);
		
		// Construct the URI
		var uri = new Uri(AzureStorageConstants.BlobEndPoint+blobEndpoint);
		
		// Construct the WebRequest
		var request = (HttpWebRequest)WebRequest.Create(uri);
		
		// Every header that is signed above must also be added here with the same value. Adding
		// another signed header, such as Content-Type, also requires changing the canonicalized
		// string.
		request.Method = methodName;
		request.Headers.Add("x-ms-date", date);
		request.Headers.Add("x-ms-version", xmsversion);
		request.Headers.Add("Authorization", authorizationHeader);
		request.Headers.Add("Accept-Charset", "UTF-8");
		request.Accept = "application/atom+xml,application/xml";
		
		// GetResponse throws a WebException for error statuses, so the empty string is returned
		// only when the body is empty.
		string downloadresult = string.Empty;
		// Read the response.
		using (var response = (HttpWebResponse)request.GetResponse())
		{
			using (var stream = response.GetResponseStream())			
			using (var streamReader = new StreamReader(stream))
			{
				downloadresult =  streamReader.ReadToEnd();
				
			}
		}

		return downloadresult;
	}



	public void PutBlob(byte[] content, string dataName)
	{
		// Define constants.
		const string methodName = "PUT";
		// The blob type is an x-ms- header, so it is both signed and sent.
		var xmsblobtype = "BlockBlob";

		var body = new UTF8Encoding();
		// The length fills the fourth line of the signed string, after the verb and two empty
		// lines. For example, a 512-byte body signs as "PUT\n\n\n512\n...".
		var contentLength = content.Length;

		var container = AzureStorageConstants.container;
		var Account = AzureStorageConstants.Account;
		var xmsversion = "2009-09-19";
		var date = DateTime.UtcNow.ToString("R", CultureInfo.InvariantCulture);

		// Construct the blob endpoint from the account name and container name.
		var blobEndpoint = string.Format("{0}/{1}", container, dataName);

		// Construct the canonicalized string for signing by including the HTTP verb, 
		// any Content-Encoding, Content-Language, Content-Length, Content-MD5, Content-Type, Date, If-Modified-Since, 
		// If-Match, If-None-Match, If-Unmodified-Since, and Range headers and three custom ms-* headers, 
		// namely ms-blob-type, ms-date, and ms-version. Canonicalization requires that the headers be listed in lexicographical order. 
		// Elements of the canonicalized string are separated by newline (\n) characters.  
		var canonicalizedString = string.Format(
			methodName + "\n\n\n{1}\n\n\n\n\n\n\n\n\n{0}\n{2}\n{3}\n{4}", 
			// Unique identifier for blob
			string.Format("x-ms-blob-type:{0}", xmsblobtype),
			
			// Content length
			contentLength,
			
			// http date
			string.Format("x-ms-date:{0}", date),
			
			// Version
			string.Format("x-ms-version:{0}", xmsversion),
			
			// URI to blob
			string.Format("/{0}/{1}",Account,blobEndpoint)
			);
		
		// Create an authorization header using the SharedKey authentication scheme
		string authorizationHeader = CreateAuthorizationHeader(canonicalizedString);
		
		// Construct the URI
		var uri = new Uri(AzureStorageConstants.BlobEndPoint+blobEndpoint);
		
		// Construct the WebRequest
		var request = (HttpWebRequest)WebRequest.Create(uri);
		
		request.Method = methodName;
		request.Headers.Add("x-ms-blob-type", xmsblobtype);
		request.Headers.Add("x-ms-date", date);
		request.Headers.Add("x-ms-version", xmsversion);
		request.Headers.Add("Authorization", authorizationHeader);
		// This must equal the signed length and the number of bytes written below.
		request.ContentLength = contentLength;
		
		// The body has to be written before GetResponse sends the request.
		using (var bodyStream = request.GetRequestStream())
			bodyStream.Write(content, 0, contentLength);
		
		// Read the response.
		using (var response = (HttpWebResponse)request.GetResponse())
		{
			var x = response.Headers["ETag"];
		}

	}

	/// <summary>
	/// Create Authorization Header
	/// </summary>
	/// <param name="canonicalizedString"></param>
	/// <returns></returns>
	private string CreateAuthorizationHeader(string canonicalizedString)
	{
		// An empty string is rejected here as well as null.
		if (string.IsNullOrEmpty(canonicalizedString))
			throw new ArgumentNullException("canonicalizedString");
		string signature = CreateHmacSignature(canonicalizedString,AzureStorageConstants.Key);
		// The result has the form "SharedKey account:signature".
		string authorizationHeader = string.Format(
		                                           CultureInfo.InvariantCulture,
		                                           "{0} {1}:{2}",
		                                           AzureStorageConstants.SharedKeyAuthorizationScheme,
		                                           AzureStorageConstants.Account,
		                                           signature);

		return authorizationHeader;
	}
	
	#region Private methods.

	/// <summary>
	/// Create HMAC Signature
	/// </summary>
	/// <param name="unsignedString"></param>
	/// <param name="key"></param>
	/// <returns></returns>
	private string CreateHmacSignature(string unsignedString, byte[] key)
	{
		if (string.IsNullOrEmpty(unsignedString))
			throw new ArgumentNullException("unsignedString");
		if (key == null)
			throw new ArgumentNullException("key");

		// Encode the string into bytes.
		byte[] dataToHmac = System.Text.Encoding.UTF8.GetBytes(unsignedString);

		// Compute the hash.
		
		using (var hmacSha256 = new HMACSHA256(key))
		{
			// An HMAC-SHA256 digest is 32 bytes, so the Base64 signature is always 44 characters.
			return Convert.ToBase64String(hmacSha256.ComputeHash(dataToHmac));
		}
	}

	#endregion // Private methods.
}
