/*
 * Player stats loading: loadPlayerStats takes an API client and a force-reload flag, and its
 * result exposes getPlayerStats.
 */
using Com.Google.Android.Gms.Common.Api;

namespace Com.Google.Android.Gms.Games.Stats
{
	public interface Stats {
		PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(GoogleApiClient apiClient, bool forceReload);
	}

	public interface Stats_LoadPlayerStatsResult : Result {
		PlayerStats getPlayerStats();
	}
}
