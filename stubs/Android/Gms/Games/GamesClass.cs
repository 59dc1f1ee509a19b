// Stand-in for Android.Gms.Games.GamesClass of Google Play services (Xamarin binding): the Games API, its scope and
// achievements. Achievement calls need a connected client, as the real ones do; a client never connects here
// (Play services are not on this device), so they refuse.
using Android.Content;
using Android.Gms.Common.Apis;

namespace Android.Gms.Games
{
	public sealed class GamesClass : Java.Lang.Object
	{
		public static readonly Api Api = new Api("Games.API");
		public static readonly Scope ScopeGames = new Scope("https://www.googleapis.com/auth/games");
		public static readonly Achievement.IAchievements Achievements = new Achievement.AchievementsStandIn();
	}
}

namespace Android.Gms.Games.Achievement
{
	public interface IAchievements : Android.Runtime.IJavaObject
	{
		Intent GetAchievementsIntent(IGoogleApiClient apiClient);
		void Unlock(IGoogleApiClient apiClient, string id);
		void SetSteps(IGoogleApiClient apiClient, string id, int numSteps);
	}

	sealed class AchievementsStandIn : Java.Lang.Object, IAchievements
	{
		static void CheckConnected(IGoogleApiClient apiClient)
		{
			if (apiClient == null || !apiClient.IsConnected)
				throw new System.InvalidOperationException("GoogleApiClient is not connected yet.");
		}

		public Intent GetAchievementsIntent(IGoogleApiClient apiClient)
		{
			CheckConnected(apiClient);
			return new Intent("com.google.android.gms.games.VIEW_ACHIEVEMENTS");
		}

		public void Unlock(IGoogleApiClient apiClient, string id)
		{
			CheckConnected(apiClient);
		}

		public void SetSteps(IGoogleApiClient apiClient, string id, int numSteps)
		{
			CheckConnected(apiClient);
		}
	}
}
