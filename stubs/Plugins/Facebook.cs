// Stand-in for the Facebook SDK for Unity (namespace Facebook.Unity): FB, its delegates, HttpMethod,
// AccessToken and the result types. One local player logs in; scores posted to /me/scores are kept
// in memory and read back from /{app}/scores in the Graph form; payments answer unpaid.
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.MiniJSON;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod { GET, POST }

	public interface IResult
	{
		string Error { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}
	public interface IGraphResult : IResult { }
	public interface ILoginResult : IResult { }
	public interface IAppRequestResult : IResult { }
	public interface IShareResult : IResult { }
	public interface IPayResult : IResult { }

	/// <summary>One result type answers every call; it logs itself when made.</summary>
	public class Result : IGraphResult, ILoginResult, IAppRequestResult, IShareResult, IPayResult
	{
		public Result(object response, string error = null, bool cancelled = false)
		{
			RawResult = Json.Serialize(response);
			Error = error;
			Cancelled = cancelled;
			Debug.Log("Facebook: " + (error != null ? "error " + error + " " : "") + RawResult);
		}

		public string Error { get; }
		public string RawResult { get; }
		public bool Cancelled { get; }
	}

	public class AccessToken
	{
		public AccessToken(string tokenString, string userId, DateTime expirationTime)
		{
			TokenString = tokenString;
			UserId = userId;
			ExpirationTime = expirationTime;
		}

		public static AccessToken CurrentAccessToken { get; internal set; }
		public string TokenString { get; }
		public string UserId { get; }
		public DateTime ExpirationTime { get; }
	}

	public static class FB
	{
		/// <summary>The local player that logging in signs in as.</summary>
		public const string LocalUserId = "100000000000001";
		public const string LocalUserName = "Player";

		static readonly Dictionary<string, long> s_scores = new Dictionary<string, long>();
		static int s_nextId = 1;

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

		/// <summary>
		/// Completes at once and calls onInitComplete before returning, where the SDK initializes
		/// asynchronously; onHideUnity and authResponse are ignored.
		/// </summary>
		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			IsInitialized = true;
			Debug.Log("Facebook: initialized");
			onInitComplete?.Invoke();
		}

		/// <summary>
		/// No login dialog is shown: every requested permission is granted to the single local
		/// user, where the SDK asks the player through Facebook's login screen.
		/// </summary>
		public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			if (!IsInitialized)
			{
				Answer(callback, new Result(new Dictionary<string, object>(), "FB.Init has not been called"));
				return;
			}
			var granted = (permissions ?? Enumerable.Empty<string>()).ToList();
			var token = new AccessToken("token-" + s_nextId++, LocalUserId, DateTime.Now.AddDays(60));
			AccessToken.CurrentAccessToken = token;
			var response = new Dictionary<string, object>
			{
				{ "user_id", token.UserId },
				{ "access_token", token.TokenString },
				{ "permissions", string.Join(",", granted) },
				{ "expiration_timestamp", new DateTimeOffset(token.ExpirationTime).ToUnixTimeSeconds() },
			};
			Answer(callback, new Result(response));
		}

		/// <summary>Graph API calls: scores of /me are stored, /{app}/scores lists them, other reads
		/// answer an empty list.</summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			// Nothing reaches the Graph API over the network. Answers come from the in-memory
			// score table, and only a POST to /me/scores and a GET of any …/scores are understood.
			Answer(callback, Graph(query ?? "", method, formData ?? new Dictionary<string, string>()));
		}

		static Result Graph(string query, HttpMethod method, IDictionary<string, string> form)
		{
			if (!IsLoggedIn) return new Result(new Dictionary<string, object>(), "An active access token must be used to call the Graph API");
			string[] parts = query.Split('?')[0].Split('/', StringSplitOptions.RemoveEmptyEntries);
			string userId = AccessToken.CurrentAccessToken.UserId;
			bool scores = parts.Length == 2 && parts[1] == "scores";

			if (scores && method == HttpMethod.POST && parts[0] == "me")
			{
				if (!form.TryGetValue("score", out string text) || !long.TryParse(text, out long score))
					return new Result(new Dictionary<string, object>(), "(#100) A score must be given");
				s_scores[userId] = score;
				return new Result(new Dictionary<string, object> { { "success", true } });
			}
			if (scores && method == HttpMethod.GET)
			{
				var data = s_scores
					.OrderByDescending(s => s.Value)
					.Select(s => (object)new Dictionary<string, object>
					{
						{ "user", new Dictionary<string, object> { { "id", s.Key }, { "name", s.Key == LocalUserId ? LocalUserName : s.Key } } },
						{ "score", s.Value },
					})
					.ToList();
				return new Result(new Dictionary<string, object> { { "data", data } });
			}
			if (method == HttpMethod.GET) return new Result(new Dictionary<string, object> { { "data", new List<object>() } });
			return new Result(new Dictionary<string, object> { { "success", true } });
		}

		/// <summary>
		/// No request dialog appears, and the request always succeeds for the given recipients.
		/// </summary>
		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null,
			int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			var response = new Dictionary<string, object>
			{
				{ "request", (s_nextId++).ToString() },
				{ "to", (to ?? Enumerable.Empty<string>()).Cast<object>().ToList() },
			};
			Answer(callback, new Result(response));
		}

		public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "", string linkDescription = "",
			Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
		{
			// No share dialog appears; the post always succeeds, and of all the arguments only
			// link is used.
			Share(link, callback);
		}

		static void Share(Uri link, FacebookDelegate<IShareResult> callback)
		{
			string postId = (AccessToken.CurrentAccessToken?.UserId ?? LocalUserId) + "_" + s_nextId++;
			Debug.Log("Facebook: shared " + link);
			Answer(callback, new Result(new Dictionary<string, object> { { "id", postId }, { "posted", true } }));
		}

		/// <summary>Calls back synchronously; the result has logged itself already.</summary>
		static void Answer<T>(FacebookDelegate<T> callback, Result result) where T : IResult => callback?.Invoke((T)(IResult)result);

		/// <summary>Test hook: logs out and forgets the stored scores.</summary>
		public static void Reset()
		{
			AccessToken.CurrentAccessToken = null;
			IsInitialized = false;
			s_scores.Clear();
		}

		public static class Canvas
		{
			/// <summary>Payments are not available here: every call answers unpaid.</summary>
			public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null,
				string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate<IPayResult> callback = null)
			{
				var response = new Dictionary<string, object>
				{
					{ "error_code", 1L },
					{ "error_message", "Payment for " + product + " x" + quantity + " was not made" },
				};
				Answer(callback, new Result(response, "Payment for " + product + " was not made"));
			}
		}
	}
}
