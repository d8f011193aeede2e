// Stand-in for the Google Play Games plugin (not the plugin): only the types its two files copied into src/GooglePlayGames
// rest on. Nothing in src reads a profile.
namespace GooglePlayGames
{
    public class PlayGamesUserProfile
    {
        protected PlayGamesUserProfile(string displayName, string playerId, string avatarUrl)
        {
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    /// <summary>A call's status: above zero is a success (src names no value).</summary>
    public enum ResponseStatus
    {
    }
}
