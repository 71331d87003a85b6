using UnityEngine;

/// <summary>
/// Label of the pre-game Facebook button, which invites friends when logged in and connects otherwise.
/// </summary>
public class CheckFacebookAction : MonoBehaviour
{
	public UILabel label;

	public void CheckText()
	{
		label.text = Localization.Get(FB.IsLoggedIn ? "InviteFriends" : "CONNECTTOFACEBOOK");
	}
}
