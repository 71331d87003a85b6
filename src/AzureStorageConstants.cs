using System;

/// <summary>
/// Azure storage credential constants, for more information, see: 
/// http://msdn.microsoft.com/en-us/library/windowsazure/ee460785.aspx
/// </summary>
public static class AzureStorageConstants
	{
 		/// <summary>
		/// The key string
		/// </summary>
		public static readonly string KeyString = "UExBQ0VIT0xERVI=";
		
		/// <summary>
		/// The second key string
		/// </summary>
		public static readonly string KeySecondString = "UExBQ0VIT0xERVI=";
		
		/// <summary>
		/// The account
		/// </summary>
		public static readonly string Account = "gamestorage";

		/// <summary>
		/// The BLOB endpoint
		/// </summary>
		public static readonly string BlobEndPoint = "http://gamestorage.blob.example/";

		/// <summary>
		/// The shared key authorization scheme
		/// </summary>
		public static readonly string SharedKeyAuthorizationScheme = "SharedKey";
		
		/// <summary>
		/// The key
		/// </summary>
		public static readonly byte[] Key = Convert.FromBase64String(KeySecondString);

		/// <summary>
		/// The container
		/// </summary>
		public static readonly string container = "savedata";	
}
