// Stand-in for the Google Play Games plugin for Unity (GooglePlayGames, GooglePlayGames.BasicApi):
// a social platform for the one local player, with reported scores kept and loaded back.
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration { }
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform : LocalPlatform
	{
		static PlayGamesPlatform s_instance;

		public static PlayGamesPlatform Instance => s_instance ??= new PlayGamesPlatform();
		public string DefaultLeaderboardForUI { get; private set; }

		/// <summary>Makes Play Games the platform behind UnityEngine.Social.</summary>
		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			Debug.Log("PlayGames: activated");
			return Instance;
		}

		public void SetDefaultLeaderboardForUI(string leaderboardId)
		{
			DefaultLeaderboardForUI = leaderboardId;
		}

		public override void ShowLeaderboardUI()
		{
			Debug.Log("PlayGames: leaderboard UI " + (DefaultLeaderboardForUI ?? "(all)"));
		}
	}
}
