// Stands in for the PlayFab legacy Unity client SDK (PlayFabClientAPI, PlayFabError, PlayFab.ClientModels) and the
// PlayFab server: players (made at their first Facebook login with CreateAccount), their posted statistics, and
// leaderboards ranked from them are kept in memory for the process. Calls answer at once; all but the login need one.
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;

namespace PlayFab.ClientModels
{
    public class LoginWithFacebookRequest { public string AccessToken { get; set; } public bool? CreateAccount { get; set; } }
    public class LoginResult { public string PlayFabId { get; set; } public bool NewlyCreated { get; set; } }
    public class GetFriendsListRequest { public bool? IncludeFacebookFriends { get; set; } }
    public class GetFriendsListResult { public List<FriendInfo> Friends { get; set; } }
    public class FriendInfo { public string FriendPlayFabId { get; set; } public UserFacebookInfo FacebookInfo { get; set; } }
    public class UserFacebookInfo { public string FacebookId { get; set; } }
    public class UpdateUserStatisticsRequest { public Dictionary<string, int> UserStatistics { get; set; } }
    public class UpdateUserStatisticsResult { public object CustomData { get; set; } }

    public class GetFriendLeaderboardRequest
    {
        public string StatisticName { get; set; }
        public int? MaxResultsCount { get; set; }
        public bool? IncludeFacebookFriends { get; set; }
    }

    public class GetLeaderboardAroundCurrentUserRequest
    {
        public string StatisticName { get; set; }
        public int? MaxResultsCount { get; set; }
    }

    public class GetLeaderboardResult { public List<PlayerLeaderboardEntry> Leaderboard { get; set; } }
    public class GetLeaderboardAroundCurrentUserResult { public List<PlayerLeaderboardEntry> Leaderboard { get; set; } }

    public class PlayerLeaderboardEntry
    {
        public string PlayFabId { get; set; }
        public string DisplayName { get; set; }
        public int StatValue { get; set; }
    }
}

namespace PlayFab
{
    public class PlayFabError { public string ErrorMessage; }

    public delegate void ErrorCallback(PlayFabError error);

    public class PlayFabClientAPI
    {
        public delegate void LoginWithFacebookCallback(LoginResult result);
        public delegate void GetFriendsListCallback(GetFriendsListResult result);
        public delegate void UpdateUserStatisticsCallback(UpdateUserStatisticsResult result);
        public delegate void GetFriendLeaderboardCallback(GetLeaderboardResult result);
        public delegate void GetLeaderboardAroundCurrentUserCallback(GetLeaderboardAroundCurrentUserResult result);

        class Player
        {
            public string Id;
            public FB.User Facebook;
            public Dictionary<string, int> Stats = new Dictionary<string, int>();
        }

        static readonly List<Player> players = new List<Player>();
        static Player current;

        public static void LoginWithFacebook(LoginWithFacebookRequest request, LoginWithFacebookCallback resultCallback, ErrorCallback errorCallback, object customData = null)
        {
            var fb = FB.UserOf(request.AccessToken);
            if (fb == null) { Fail(errorCallback, "Invalid Facebook access token"); return; }
            var player = players.Find(p => p.Facebook.Id == fb.Id);
            bool created = player == null;
            if (created)
            {
                if (request.CreateAccount != true) { Fail(errorCallback, "User not found"); return; }
                player = new Player { Id = (players.Count + 1).ToString("X16"), Facebook = fb };
                players.Add(player);
            }
            current = player;
            resultCallback(new LoginResult { PlayFabId = player.Id, NewlyCreated = created });
        }

        public static void GetFriendsList(GetFriendsListRequest request, GetFriendsListCallback resultCallback, ErrorCallback errorCallback, object customData = null)
        {
            if (current == null) { Fail(errorCallback, NotLoggedIn); return; }
            var friends = Friends(request.IncludeFacebookFriends).Select(p => new FriendInfo
            { FriendPlayFabId = p.Id, FacebookInfo = new UserFacebookInfo { FacebookId = p.Facebook.Id } });
            resultCallback(new GetFriendsListResult { Friends = friends.ToList() });
        }

        public static void UpdateUserStatistics(UpdateUserStatisticsRequest request, UpdateUserStatisticsCallback resultCallback, ErrorCallback errorCallback, object customData = null)
        {
            if (current == null) { Fail(errorCallback, NotLoggedIn); return; }
            foreach (var stat in request.UserStatistics)
                current.Stats[stat.Key] = stat.Value;
            resultCallback(new UpdateUserStatisticsResult { CustomData = customData });
        }

        public static void GetFriendLeaderboard(GetFriendLeaderboardRequest request, GetFriendLeaderboardCallback resultCallback, ErrorCallback errorCallback, object customData = null)
        {
            if (current == null) { Fail(errorCallback, NotLoggedIn); return; }
            var ranked = Ranked(Friends(request.IncludeFacebookFriends).Append(current), request.StatisticName);
            resultCallback(new GetLeaderboardResult { Leaderboard = ranked.Take(request.MaxResultsCount ?? 100).ToList() });
        }

        public static void GetLeaderboardAroundCurrentUser(GetLeaderboardAroundCurrentUserRequest request, GetLeaderboardAroundCurrentUserCallback resultCallback, ErrorCallback errorCallback, object customData = null)
        {
            if (current == null) { Fail(errorCallback, NotLoggedIn); return; }
            var ranked = Ranked(players, request.StatisticName);
            int count = request.MaxResultsCount ?? 100;
            int at = ranked.FindIndex(e => e.PlayFabId == current.Id);
            var around = at < 0 ? new List<PlayerLeaderboardEntry>() : ranked.Skip(System.Math.Max(0, at - count / 2)).Take(count).ToList();
            resultCallback(new GetLeaderboardAroundCurrentUserResult { Leaderboard = around });
        }

        const string NotLoggedIn = "Must be logged in to call this method";

        static IEnumerable<Player> Friends(bool? includeFacebookFriends)
        {
            if (includeFacebookFriends != true) return Enumerable.Empty<Player>();
            return players.Where(p => current.Facebook.Friends.Exists(f => f.Id == p.Facebook.Id));
        }

        static List<PlayerLeaderboardEntry> Ranked(IEnumerable<Player> among, string statisticName)
        {
            return among.Where(p => p.Stats.ContainsKey(statisticName)).OrderByDescending(p => p.Stats[statisticName])
                .Select(p => new PlayerLeaderboardEntry { PlayFabId = p.Id, StatValue = p.Stats[statisticName] })
                .ToList();
        }

        static void Fail(ErrorCallback errorCallback, string message)
        {
            if (errorCallback != null) errorCallback(new PlayFabError { ErrorMessage = message });
        }
    }
}
