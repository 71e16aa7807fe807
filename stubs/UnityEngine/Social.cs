// Stand-in for the Unity engine's social API (UnityEngine.Social and UnityEngine.SocialPlatforms).
// Its own platform signs in one local player and keeps reported scores in memory; an SDK can
// replace it through Social.Active.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		public static ISocialPlatform Active { get; set; } = new LocalPlatform();
		public static ILocalUser localUser => Active.localUser;
		public static ILeaderboard CreateLeaderboard() => Active.CreateLeaderboard();
		public static void LoadUsers(string[] ids, Action<IUserProfile[]> callback) => Active.LoadUsers(ids, callback);
		public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
		public static void ReportProgress(string id, double progress, Action<bool> callback) => Active.ReportProgress(id, progress, callback);
		public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
	}
}

namespace UnityEngine.SocialPlatforms
{
	/// <summary>
	/// Unity's TimeScope also has Today and Week. This stub offers only AllTime.
	/// </summary>
	public enum TimeScope { AllTime }
	/// <summary>
	/// Unity's UserScope also has FriendsOnly. Here Global is the only value.
	/// </summary>
	public enum UserScope { Global }

	public struct Range
	{
		public int from, count;
		public Range(int fromValue, int valueCount) { from = fromValue; count = valueCount; }
	}

	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
	}

	/// <summary>
	/// Unity's IScore also carries leaderboardID, rank, date and formattedValue, and has its own
	/// ReportScore. This stub keeps only value and userID.
	/// </summary>
	public interface IScore
	{
		long value { get; set; }
		string userID { get; }
	}

	public interface ILeaderboard
	{
		string id { get; set; }
		UserScope userScope { get; set; }
		Range range { get; set; }
		TimeScope timeScope { get; set; }
		IScore[] scores { get; }
	}

	/// <summary>
	/// Unity's ISocialPlatform also declares authentication, friend and achievement members such as
	/// LoadAchievements and ShowAchievementsUI. This stub declares only the members listed here.
	/// </summary>
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		ILeaderboard CreateLeaderboard();
		void ShowLeaderboardUI();
		void LoadScores(ILeaderboard board, Action<bool> callback);
	}

	/// <summary>The engine's own platform: one local player, scores kept in memory.</summary>
	public class LocalPlatform : ISocialPlatform
	{
		protected readonly Dictionary<string, List<IScore>> m_scores = new Dictionary<string, List<IScore>>();
		protected readonly LocalUser m_user = new LocalUser();
		public ILocalUser localUser => m_user;
		public virtual void LoadUsers(string[] ids, Action<IUserProfile[]> callback) =>
			callback?.Invoke(ids.Where(i => i == m_user.id).Select(i => (IUserProfile)m_user).ToArray());
		public virtual void ReportProgress(string id, double progress, Action<bool> callback)
		{
			Debug.Log($"Social: achievement {id} {progress}%");
			callback?.Invoke(m_user.authenticated);
		}
		public virtual void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!m_user.authenticated) { callback?.Invoke(false); return; }
			if (!m_scores.TryGetValue(board ?? "", out List<IScore> list)) m_scores[board ?? ""] = list = new List<IScore>();
			list.RemoveAll(s => s.userID == m_user.id && s.value <= score);
			if (!list.Any(s => s.userID == m_user.id)) list.Add(new Score { value = score, userID = m_user.id });
			Debug.Log($"Social: score {score} reported to {board}");
			callback?.Invoke(true);
		}
		static IScore[] Ranked(List<IScore> l) =>
			l.OrderByDescending(s => s.value).ToArray();
		public ILeaderboard CreateLeaderboard() => new Leaderboard();
		public virtual void ShowLeaderboardUI() => Debug.Log("Social: leaderboard UI");
		public void LoadScores(ILeaderboard board, Action<bool> callback)
		{
			var lb = (Leaderboard)board;
			lb.m_scores = m_user.authenticated && m_scores.TryGetValue(board.id ?? "", out List<IScore> l)
				? Ranked(l).Skip(Math.Max(0, board.range.from - 1)).Take(board.range.count > 0 ? board.range.count : int.MaxValue).ToArray()
				: new IScore[0];
			callback?.Invoke(lb.m_scores.Length > 0);
		}
	}

	public class LocalUser : ILocalUser
	{
		public string userName { get; set; } = "Player";
		public string id { get; set; } = "local-player";
		public bool authenticated { get; private set; }
		public void Authenticate(Action<bool> callback) { authenticated = true; callback?.Invoke(true); }
	}

	public class Score : IScore
	{
		public long value { get; set; }
		public string userID { get; set; }
	}

	public class Leaderboard : ILeaderboard
	{
		internal IScore[] m_scores = new IScore[0];
		public string id { get; set; }
		public UserScope userScope { get; set; }
		public Range range { get; set; }
		public TimeScope timeScope { get; set; }
		public IScore[] scores => m_scores;
	}
}
