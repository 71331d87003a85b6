/*
 * Opens the Google Play modal, authenticating the local social user first if needed. A signed-in
 * user sees it right away; otherwise it opens from the authentication callback, only on success,
 * and analytics logs each attempt's outcome.
 */
using UnityEngine;

public class ConnectGooglePlay : MonoBehaviour {

	public ModalGooglePlay googlePlayModal;
	public void Connect()
	{
		if(!Social.localUser.authenticated)
		{
			Social.localUser.Authenticate(
				(bool sucess) => 
				{
					if(!sucess)
					{
						Debug.LogWarning("*******************************************************Authentication Error!***************************************************");
						GoogleAnalyticsV3.instance.LogSocial("Google Play", "Connect", "Failed");
					}
					else
					{
						GoogleAnalyticsV3.instance.LogSocial("Google Play", "Connect", "Success");
						googlePlayModal.gameObject.SetActive(true);
						googlePlayModal.OpenModal();
					}

				});
		}
		else{
			googlePlayModal.gameObject.SetActive(true);
			googlePlayModal.OpenModal();
		}
	}
}
