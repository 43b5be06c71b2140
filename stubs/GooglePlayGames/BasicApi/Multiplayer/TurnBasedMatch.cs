/*
 * Match callback delegate.
 */
using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames.BasicApi.Multiplayer {
    public delegate void MatchDelegate (TurnBasedMatch match, bool shouldAutoLaunch);
}
