// Stand-in for the sign-in services Google Play Games (GooglePlayGames, GooglePlayGames.BasicApi) and Facebook
// (Facebook.Unity): plain, they only let the project's code run. The leaderboard itself is UnityEngine.Social.
namespace GooglePlayGames.BasicApi
{
    public sealed class PlayGamesClientConfiguration
    {
        public sealed class Builder
        {
            public Builder EnableSavedGames() { return this; }
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames
{
    public static class PlayGamesPlatform
    {
        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration) { }
        public static void Activate() { }
    }
}

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class FB
    {
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity, string authResponse) { }
    }
}
