/*
 * These interfaces describe loading player stats: a result type that extends Result with
 * getPlayerStats, and a Stats service that starts the load.
 */
using UnityEngine;

namespace Com.Google.Android.Gms.Games.Stats
{
    #region Interfaces
    public interface Stats_LoadPlayerStatsResult : Com.Google.Android.Gms.Common.Api.Result
    {
        PlayerStats getPlayerStats();
    }


    public interface Stats
    {
        /// <summary>
        /// The load takes an api client and a bool flag and returns a pending result typed to the
        /// stats result object.
        /// </summary>
        Com.Google.Android.Gms.Common.Api.PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(Com.Google.Android.Gms.Common.Api.GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
    }
    #endregion

}
