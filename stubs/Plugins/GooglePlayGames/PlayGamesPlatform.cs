// Stands in for the Google Play Games plug-in's platform (GooglePlayGames.PlayGamesPlatform and its
// local user): sign-in: nobody is signed in, and the achievements UI shows nothing.
namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        static readonly PlayGamesPlatform instance = new PlayGamesPlatform();
        readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

        public static PlayGamesPlatform Instance { get { return instance; } }
        public PlayGamesLocalUser localUser { get { return user; } }

        public void ShowAchievementsUI() { UnityEngine.Debug.Log("[GooglePlayGames stand-in] ShowAchievementsUI: nobody is signed in"); }
    }

    public class PlayGamesLocalUser
    {
        public bool authenticated { get { return false; } }
    }
}
