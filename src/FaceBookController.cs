using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;
using PlayFab;
using PlayFab.ClientModels;

/// <summary>
/// Facebook session of the player, kept across scenes; instance stays null until its object wakes. A
/// Facebook login also logs into PlayFab with the same token, for the leaderboards.
/// </summary>
public class FaceBookController : MonoBehaviour
{
	public static FaceBookController instance;

	public List<FacebookUser> facebookFriends = new List<FacebookUser>();
	/// <summary>
	/// The player's PlayFab friends, once the PlayFab login has fetched them; null before.
	/// </summary>
	public List<FriendInfo> FriendsInfos;
	public string PlayfabId;
	public bool PlayFabLogged;

	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
		FB.Init(onInitComplete);
	}

	void onInitComplete()
	{
		// A session kept from an earlier run is already logged in.
		if (FB.IsLoggedIn)
			loginPlayFab();
	}

	/// <summary>
	/// The callback gets whether the player is logged in afterwards.
	/// </summary>
	public void Login(Action<bool> callback)
	{
		FB.Login("public_profile,user_friends", result =>
		{
			if (FB.IsLoggedIn)
				loginPlayFab();
			callback(FB.IsLoggedIn);
		});
	}

	public void Logout()
	{
		FB.Logout();
		Controller.IsFacebookLogin = false;
		PlayFabLogged = false;
		PlayfabId = null;
		FriendsInfos = null;
	}

	private void loginPlayFab()
	{
		Controller.IsFacebookLogin = true;
		PlayFabClientAPI.LoginWithFacebook(new LoginWithFacebookRequest { AccessToken = FB.AccessToken, CreateAccount = true }, onPlayFabLogin, onPlayFabError);
	}

	private void onPlayFabLogin(LoginResult result)
	{
		PlayfabId = result.PlayFabId;
		PlayFabLogged = true;
		PlayFabClientAPI.GetFriendsList(new GetFriendsListRequest { IncludeFacebookFriends = true }, friends => FriendsInfos = friends.Friends, onPlayFabError);
	}

	private void onPlayFabError(PlayFabError error)
	{
		Debug.Log(error.ErrorMessage);
	}

	/// <summary>
	/// The callback gets how many friends the request was sent to. A cancelled or failed request
	/// answers nothing.
	/// </summary>
	public void Invite(Action<int> callback)
	{
		FB.AppRequest(Localization.Get("InviteMessage"), callback: result =>
		{
			if (!string.IsNullOrEmpty(result.Error))
				return;
			InviteCallback answer = JsonReader.Deserialize<InviteCallback>(result.Text);
			if (answer.to != null)
				callback(answer.to.Length);
		});
	}

	/// <summary>
	/// Posts the level just played to the player's feed.
	/// </summary>
	public void Share()
	{
		FB.Feed(linkName: string.Format(Localization.Get("ShareTitle"), Manager.Instance.CurrentLevel.Title));
	}

	public void GetPlayerSprite(Action<Sprite> callback)
	{
		GetPlayerSprite("me", callback);
	}

	public void GetPlayerSprite(string facebookId, Action<Sprite> callback)
	{
		FB.API("/" + facebookId + "/picture?type=square", HttpMethod.GET, result =>
		{
			if (string.IsNullOrEmpty(result.Error))
				callback(Sprite.Create(result.Texture, new Rect(0, 0, result.Texture.width, result.Texture.height), new Vector2(0.5f, 0.5f)));
		});
	}

	/// <summary>
	/// Downloads the picture at url; the callback runs only if the download succeeds.
	/// </summary>
	public void LoadPictureAPI(string url, Action<byte[]> callback)
	{
		StartCoroutine(loadPicture(url, callback));
	}

	private IEnumerator loadPicture(string url, Action<byte[]> callback)
	{
		WWW www = new WWW(url);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
			callback(www.bytes);
	}
}
