/*
 * C# interfaces matching the Java Play services types named in their doc tags: Result exposes a
 * status, ResultCallback receives one typed result, and Stats loads a pending result whose
 * PlayerStats getters report session, spend and churn figures.
 */
namespace Com.Google.Android.Gms.Common.Api {
	/// <code>
	/// public interface Result
	/// </code>
	public interface Result
	{
		Status getStatus();
	}

	/// <java-name>
	/// com/google/android/gms/common/api/ResultCallback
	/// </java-name>
	public interface ResultCallback<R> where R : Result
	{
		/// <summary>
		/// The constraint limits R to Result types, so a callback can always call getStatus on what
		/// it receives.
		/// </summary>
		void onResult(R arg0);
	}
}
namespace Com.Google.Android.Gms.Games.Stats {
	/// <code>
	/// public interface PlayerStats
	/// </code>
	public interface PlayerStats
	{
		float getAverageSessionLength();
		float getChurnProbability();
		int getDaysSinceLastPlayed();
		int getNumberOfPurchases();
		int getNumberOfSessions();
		float getSessionPercentile();
		float getSpendPercentile();
		float getSpendProbability();
		float getHighSpenderProbability();
		float getTotalSpendNext28Days();
	}

	/// <java-name>
	/// com/google/android/gms/games/stats/Stats
	/// </java-name>
	public interface Stats
	{
		/// <summary>
		/// Returns a pending result, not the stats themselves.
		/// </summary>
		global::Com.Google.Android.Gms.Common.Api.PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(global::Com.Google.Android.Gms.Common.Api.GoogleApiClient arg0, bool arg1);
	}

	/// <java-name>
	/// com/google/android/gms/games/stats/Stats$LoadPlayerStatsResult
	/// </java-name>
	public interface Stats_LoadPlayerStatsResult : global::Com.Google.Android.Gms.Common.Api.Result
	{
		PlayerStats getPlayerStats();
	}
}
