// Stand-in for the Heyzap ads SDK for Unity (namespace Heyzap). There is no fill: fetches answer
// "fetch_failed" and shows answer "failed" (banners "error") through the registered listeners,
// which stay reachable as DisplayListener so a test can deliver any state.
using UnityEngine;

namespace Heyzap
{
	public static class HeyzapAds
	{
		public const int FLAG_NO_OPTIONS = 0;
		public const string DEFAULT_TAG = "default";

		public static void Start(string publisherId, int options)
		{
			// Only logs; publisherId and options are neither checked nor used.
			Debug.Log("Heyzap: started " + publisherId + " options " + options);
		}

		public static void ShowMediationTestSuite()
		{
			Debug.Log("Heyzap: mediation test suite");
		}

		internal static void Answer(string kind, System.Action<string, string> listener, string state, string tag)
		{
			Debug.Log("Heyzap: " + kind + " " + state + " tag = " + tag);
			listener?.Invoke(state, tag ?? DEFAULT_TAG);
		}
	}

	public class HZInterstitialAd
	{
		public delegate void AdDisplayListener(string state, string tag);
		public static AdDisplayListener DisplayListener { get; private set; }

		public static void SetDisplayListener(AdDisplayListener listener) => DisplayListener = listener;
		public static void Show(string tag = HeyzapAds.DEFAULT_TAG) => HeyzapAds.Answer("interstitial", Invoke, "failed", tag);

		static void Invoke(string state, string tag) => DisplayListener?.Invoke(state, tag);
	}

	public class HZIncentivizedAd
	{
		public delegate void AdDisplayListener(string state, string tag);
		public static AdDisplayListener DisplayListener { get; private set; }

		public static void SetDisplayListener(AdDisplayListener listener) => DisplayListener = listener;
		public static void Fetch(string tag = HeyzapAds.DEFAULT_TAG) => HeyzapAds.Answer("incentivized", Invoke, "fetch_failed", tag);
		/// <summary>
		/// Always false, so no incentivized ad is ever ready, unlike the SDK, which answers true
		/// once a fetch has filled.
		/// </summary>
		public static bool IsAvailable(string tag = HeyzapAds.DEFAULT_TAG) => false;
		public static void Show(string tag = HeyzapAds.DEFAULT_TAG) => HeyzapAds.Answer("incentivized", Invoke, "failed", tag);

		static void Invoke(string state, string tag) => DisplayListener?.Invoke(state, tag);
	}

	public class HZBannerShowOptions
	{
		public const string POSITION_TOP = "top";
		public const string POSITION_BOTTOM = "bottom";

		public string Position { get; set; } = POSITION_BOTTOM;
		public string Tag { get; set; } = HeyzapAds.DEFAULT_TAG;
	}

	public class HZBannerAd
	{
		public delegate void AdDisplayListener(string state, string tag);
		public static AdDisplayListener DisplayListener { get; private set; }

		public static void SetDisplayListener(AdDisplayListener listener) => DisplayListener = listener;

		/// <summary>No banner fills, so the listener hears "error".</summary>
		public static void ShowWithOptions(HZBannerShowOptions options)
		{
			options = options ?? new HZBannerShowOptions();
			HeyzapAds.Answer("banner at " + options.Position, Invoke, "error", options.Tag);
		}

		public static void Hide()
		{
			Debug.Log("Heyzap: banner hide (none shown)");
		}

		static void Invoke(string state, string tag) => DisplayListener?.Invoke(state, tag);
	}
}
