using Com.Google.Android.Gms.Common.Api;
using UnityEngine;

namespace Com.Google.Android.Gms.Games.Stats
{
	/// <summary>
	/// Loads player statistics asynchronously.
	/// </summary>
	public interface Stats {
		PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
	}

	/// <summary>
	/// Result carrying the loaded statistics.
	/// </summary>
	public interface Stats_LoadPlayerStatsResult : Result {
		PlayerStats getPlayerStats();
	}
}
