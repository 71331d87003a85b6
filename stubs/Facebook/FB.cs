// Stands in for the Facebook SDK for Unity 6.x (global FB, FBResult, FacebookDelegate, HttpMethod) and Facebook's side.
// Nobody is signed in to Facebook, so Login fails, until a test or a run sets FB.TestUser. Access tokens stay valid for
// the process. The request dialog sends to the friends the player picks, FB.TestInvitees (none: cancelled); sent
// requests and feed posts are kept in FB.Requests and FB.Posts. FB.API answers "/me/picture" and "/<id>/picture".
// A run sets the user with FACEBOOK_USER (a name; the id follows from it) and FACEBOOK_FRIENDS (comma-separated names:
// the user's friends, and the ones the request dialog sends to).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public delegate void FacebookDelegate(FBResult result);
public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isUnityShown);
public enum HttpMethod { GET }

public class FBResult
{
    public FBResult(string text, string error = null) { Text = text; Error = error; }

    public string Text { get; private set; }
    public string Error { get; private set; }
    public Texture2D Texture { get; internal set; }
}

public static class FB
{
    public class User
    {
        public string Id, Name;
        public Texture2D Picture;
        public List<User> Friends = new List<User>();
    }

    public static User TestUser = FromSettings(Environment.GetEnvironmentVariable("FACEBOOK_USER"), Environment.GetEnvironmentVariable("FACEBOOK_FRIENDS"));
    public static string[] TestInvitees = TestUser?.Friends.Select(f => f.Id).ToArray();
    public static readonly List<string> Requests = new List<string>();
    public static readonly List<string> Posts = new List<string>();

    static readonly Dictionary<string, User> tokens = new Dictionary<string, User>();
    static User user;

    public static bool IsInitialized { get; private set; }
    public static bool IsLoggedIn { get { return user != null; } }
    public static string UserId { get { return user == null ? "" : user.Id; } }
    public static string AccessToken { get; private set; } = "";

    static User FromSettings(string name, string friends)
    {
        if (string.IsNullOrEmpty(name)) return null;
        var user = new User { Id = IdOf(name), Name = name };
        foreach (var friend in (friends ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            user.Friends.Add(new User { Id = IdOf(friend), Name = friend });
        return user;
    }

    // The same name keeps the same id, so the same Cognito identity and PlayFab player.
    static string IdOf(string name) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(name))).ToLowerInvariant();

    internal static User UserOf(string token)
    {
        tokens.TryGetValue(token ?? "", out var u);
        return u;
    }

    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
    {
        IsInitialized = true;
        if (onInitComplete != null) onInitComplete();
    }

    public static void Login(string scope = "", FacebookDelegate callback = null)
    {
        if (TestUser == null)
        {
            Answer(callback, new FBResult(null, "Login failed: nobody is signed in to Facebook"));
            return;
        }
        user = TestUser;
        AccessToken = Guid.NewGuid().ToString("N");
        tokens[AccessToken] = user;
        Answer(callback, new FBResult("{\"is_logged_in\":true,\"user_id\":\"" + user.Id + "\",\"access_token\":\"" + AccessToken + "\"}"));
    }

    public static void Logout()
    {
        user = null;
        AccessToken = "";
    }

    public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null,
        int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
    {
        if (user == null) { Answer(callback, new FBResult(null, "Not logged in")); return; }
        var picked = to ?? TestInvitees;
        if (picked == null || picked.Length == 0) { Answer(callback, new FBResult("{\"cancelled\":true}")); return; }
        Requests.Add(user.Id + "|" + string.Join(",", picked) + "|" + message);
        Answer(callback, new FBResult("{\"request\":\"" + Requests.Count + "\",\"to\":[\"" + string.Join("\",\"", picked) + "\"]}"));
    }

    public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "",
        string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "",
        Dictionary<string, string[]> properties = null, FacebookDelegate callback = null)
    {
        if (user == null) { Answer(callback, new FBResult(null, "Not logged in")); return; }
        Posts.Add(string.Join("|", user.Id, link, linkName, linkCaption, linkDescription, picture));
        Answer(callback, new FBResult("{\"id\":\"" + user.Id + "_" + Posts.Count + "\"}"));
    }

    public static void API(string query, HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
    {
        var path = query.Split('?')[0].Trim('/').Split('/');
        var who = path[0] == "me" ? user : Find(path[0]);
        if (who == null || path.Length != 2 || path[1] != "picture")
        {
            Answer(callback, new FBResult(null, "Unsupported get request: " + query));
            return;
        }
        var result = new FBResult("");
        result.Texture = who.Picture ?? new Texture2D(50, 50, TextureFormat.RGBA32, false);
        Answer(callback, result);
    }

    static User Find(string id)
    {
        foreach (var u in tokens.Values)
        {
            if (u.Id == id) return u;
            var friend = u.Friends.Find(f => f.Id == id);
            if (friend != null) return friend;
        }
        return null;
    }

    static void Answer(FacebookDelegate callback, FBResult result)
    {
        if (callback != null) callback(result);
    }
}
