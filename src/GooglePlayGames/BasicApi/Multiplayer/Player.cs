/*
 * A multiplayer player is a user profile built from display name, player id and avatar URL; only
 * code in the same assembly can construct one.
 */
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Player : PlayGamesUserProfile
    {
        internal Player(string displayName, string playerId, string avatarUrl)
            : base(displayName, playerId, avatarUrl)
        {

        }
    }
}
