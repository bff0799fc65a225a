/*
 * Holds the Steam leaderboard name for deaths as a compile-time constant.
 */
using UnityEngine;
using Steamworks;

public struct SteamLeaderboardAPI
{
    #region Leaderboard names

    public const string LEADERBOARD_DEATHS = "LEADERBOARD_DEATHS";

    #endregion
}
