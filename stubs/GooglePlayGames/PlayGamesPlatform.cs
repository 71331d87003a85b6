// Stands in for the Google Play Games plugin (PlayGamesPlatform, PlayGamesClientConfiguration). Nothing to set up here;
// the signed-in player is UnityEngine's Social.localUser.
namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration { }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        static PlayGamesPlatform instance;

        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration)
        {
            instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            return instance;
        }
    }
}
