/*
 * Holds the Steam stat names for kills and deaths as compile-time constants.
 */
using UnityEngine;
using Steamworks;

public struct SteamStatsAPI
{
    #region Stat names

    public const string STAT_KILLS = "STAT_KILLS";
    public const string STAT_DEATHS = "STAT_DEATHS";

    #endregion
}
