/*
 * Tests that drive the game with GameTest's Run commands ("native <object> <message>" sends a
 * message to a scene object; "wait", "tap" and "key" advance time and give input). The results are
 * read back from AndroidJavaObject.CallLog, AudioListener.pause and PlayerPrefs. Calls to the
 * native ad bridge show up in the log as "[native] ..." entries. The Heyzap helper adds each event
 * name to a list, and the tests compare that list joined with commas, so an event that is missing
 * or raised twice changes the string. The constructor resets the shared static log and the audio
 * flag, which makes every test start from the same state.
 */
using System.Collections.Generic;
using System.Linq;
using Heyzap;
using Telrolin.External;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>AdsController and HeyzapAdsController, the native plugin's events and PlatformsSwitcher's video reward.</summary>
public class AdsTests : GameTest
{
	public AdsTests()
	{
		// xUnit builds a new instance for each test, but CallLog is static, so entries from
		// earlier tests would otherwise match here.
		AndroidJavaObject.CallLog.Clear();
		AudioListener.pause = false;
	}

	/// <summary>
	/// This matches a whole log entry exactly, including "()". A call made with arguments would not
	/// count.
	/// </summary>
	static bool Called(string call) => AndroidJavaObject.CallLog.Contains("[native] " + call);

	[Theory]
	[InlineData("ShowInterstatialAd", "AdsSdkShowInterstatial()")]
	[InlineData("ShowAwardedVideo", "AdsSdkShowAwardedVideo()")]
	[InlineData("FetchVideoAd", "AdsSdkFetchVideoAd()")]
	[InlineData("HideBannerAd", "AdsSdkHideBannerAd()")]
	[InlineData("OpenTestSuitCall", "AdsSdkOpenTestSuit()")]
	public void AdsCallsReachTheBridge(string message, string call)
	{
		// The message names differ from the bridge calls, for example "ShowInterstatialAd" must
		// produce "AdsSdkShowInterstatial()".
		Run("native AdsController " + message);
		// On failure the message prints the whole log, so a mismatched call name can be seen.
		Assert.True(Called(call), string.Join("\n", AndroidJavaObject.CallLog));
	}

	[Fact]
	public void BannerFailureRetriesAfterFiveSeconds()
	{
		// 4.8 s and then 4.8 + 0.4 = 5.2 s bracket the five-second retry: no show call yet at 4.8
		// s, one by 5.2 s.
		Run("native AdsController BannerAdLoadedCallbackFail", "wait 4.8");
		Assert.False(Called("AdsSdkShowBannerAd()"));
		Run("wait 0.4");
		Assert.True(Called("AdsSdkShowBannerAd()"));
	}

	[Fact]
	public void ServicesPersistIntoTheWorldWithoutDuplicates()
	{
		// Loading the world after startup must not add a second copy of any service, and it must
		// not initialise the ad SDK again, since the log was cleared in the constructor.
		SceneManager.LoadNow("MainScene");
		Host.Frames(2);
		Assert.Single(Object.FindObjectsOfType(typeof(AdsController)));
		Assert.Single(Object.FindObjectsOfType(typeof(SocialController)));
		Assert.Single(Object.FindObjectsOfType(typeof(GameServiceController)));
		Assert.Single(Object.FindObjectsOfType(typeof(NativeEventsController)));
		Assert.False(Called("AdsSdkInitialize()"));
	}

	/// <summary>A Heyzap controller started as AdsController would start it, with its events recorded.</summary>
	static HeyzapAdsController Heyzap(List<string> events)
	{
		var ads = new HeyzapAdsController();
		ads.InitializeSdk();
		ads.OnIncentivizedComplete += () => events.Add("complete");
		ads.OnIncentivizedIncomplete += () => events.Add("incomplete");
		ads.OnIncentivizedNotFetched += () => events.Add("notfetched");
		ads.OnVideoStartedEvent += () => events.Add("started");
		ads.OnVideoEndedEvent += () => events.Add("ended");
		return ads;
	}

	[Theory]
	[InlineData("incentivized", "incentivized_result_complete", "complete", false)]
	[InlineData("incentivized", "incentivized_result_incomplete", "incomplete", false)]
	[InlineData("incentivized", "audio_starting", "started", true)]
	[InlineData("incentivized", "audio_finished", "ended", false)]
	[InlineData("interstitial", "incentivized_result_complete", "", false)]
	[InlineData("interstitial", "audio_starting", "started", true)]
	[InlineData("network", "incentivized_result_incomplete", "incomplete", false)]
	[InlineData("network", "audio_finished", "ended", false)]
	public void HeyzapStatesMapToEventsAndAudioPause(string source, string state, string raised, bool paused)
	{
		var events = new List<string>();
		HeyzapAdsController ads = Heyzap(events);
		// Audio starts paused only for audio_finished, so that row shows the pause being lifted.
		// Every other row starts unpaused, so a true result proves that the state paused the
		// audio.
		AudioListener.pause = state == "audio_finished";
		if (source == "incentivized") HZIncentivizedAd.DisplayListener(state, "default");
		else if (source == "interstitial") HZInterstitialAd.DisplayListener(state, "default");
		else ads.HeyzapNetworkListener("AdMob", state);
		// An empty expected string means no event at all. For example, an interstitial reporting
		// incentivized_result_complete must not count as a rewarded completion.
		Assert.Equal(raised, string.Join(",", events));
		Assert.Equal(paused, AudioListener.pause);
	}

	[Fact]
	public void HeyzapWithoutFillReportsNotFetchedAndRetriesTheBanner()
	{
		var events = new List<string>();
		HeyzapAdsController ads = Heyzap(events);
		// No ad has been fetched here, so asking for the rewarded video raises only "notfetched".
		ads.ShowAwardedVideo();
		Assert.Equal("notfetched", string.Join(",", events));

		ads.ShowBannerAd();
		// 5.2 s is just past the five-second banner retry checked above.
		Run("wait 5.2");
		Assert.True(Called("AdsSdkShowBannerAd()"));
	}

	[Theory]
	[InlineData("EventAwardedPoints", "points")]
	[InlineData("EventLikeUs", "like")]
	[InlineData("EventRateUs", "rate")]
	[InlineData("EventOpenInappTab", "inapp")]
	[InlineData("EventLikeUsForOffer", "offer")]
	public void NativeEventsRaiseTheirEvent(string message, string raised)
	{
		var events = new List<string>();
		// Every handler is attached, so the joined list proves that a message raises its own event
		// and no other.
		var n = GameObject.Find("NativeEventsController").GetComponent<NativeEventsController>();
		n.OnAwardedPointsEvent += () => events.Add("points");
		n.OnLikeUsEvent += () => events.Add("like");
		n.OnRateUsEvent += () => events.Add("rate");
		n.OnOpenInappTabEvent += () => events.Add("inapp");
		n.OnLikeUsForOffer += () => events.Add("offer");
		Run("native NativeEventsController " + message);
		Assert.Equal(raised, string.Join(",", events));
	}

	[Theory]
	[InlineData("StopAudio", true)]
	[InlineData("ResumeAudio", false)]
	public void NativeAudioStopsAndResumes(string message, bool paused)
	{
		// Audio starts in the opposite state, so the assertion can only pass if the message
		// changed it.
		AudioListener.pause = !paused;
		Run("native NativeEventsController " + message);
		Assert.Equal(paused, AudioListener.pause);
	}

	[Theory]
	[InlineData("AwardedVideoCompleted", 0, 0, null)]
	[InlineData("AwardedVideoCanceled", 2, 0, "ShowAllert(\"Awarded Video\", \"Awarded video was canceled\", \"Ok\")")]
	public void AwardedVideoOutcomesInTheMenu(string message, int calledFrom, int coins, string alert)
	{
		// Rows: completion with AwardedVideoCalledFrom 0 grants no coins and shows no alert.
		// Cancelling with 2 shows the alert with exactly these arguments and leaves the pref at 2.
		PlayerPrefs.SetInt("AwardedVideoCalledFrom", calledFrom);
		Run("native NativeEventsController " + message);
		Assert.Equal(coins, PlayerPrefs.GetInt("CoinsCount", 0));
		// With no expected alert, any log entry that is exactly "[native] ShowAllert" would fail
		// the test.
		Assert.Equal(alert != null, Called(alert ?? "ShowAllert"));
		Assert.Equal(message == "AwardedVideoCompleted" ? 0 : calledFrom, PlayerPrefs.GetInt("AwardedVideoCalledFrom"));
	}

	/// <summary>The "Yes" that opens the store from the missions screen is MissionsTests'; these answers open nothing.</summary>
	[Theory]
	[InlineData("tap 900 209", "No")]
	[InlineData("", "Yes")]
	public void DialogResultOpensNoStoreWhenNoOrMissionsClosed(string open, string answer)
	{
		// The empty first command opens nothing before the answer. "tap 900 209" opens the screen
		// where "No" is answered.
		Run(open, "native NativeEventsController NativeDialogResult " + answer, "wait 0.3");
		Assert.False(GameObject.Find("StoreGUI").GetComponent<StoreGUI>().enabled);
	}

	[Fact]
	public void DialogResultReachesThePauseScreen()
	{
		// TipsState 0 loads the world without the tutorial, so Escape reaches the pause screen.
		PlayerPrefs.SetInt("TipsState", 0);
		SceneManager.LoadNow("MainScene");
		Run("wait 1", "key escape", "native NativeEventsController NativeDialogResult Yes", "wait 0.3");
		StoreGUI store = GameObject.Find("StoreGUI").GetComponent<StoreGUI>();
		Assert.True(store.enabled);
		// The store must record the pause screen as its parent object.
		Assert.Equal(GameObject.Find("PauseGUI"), store.m_parentObj);
	}

	[Theory]
	[InlineData("tap 236 209", 150)]
	[InlineData("", 0)]
	public void VungleVideoGrantsCoinsWithTheStoreOpen(string open, int coins)
	{
		// Rows: with "tap 236 209" the finished video grants 150 coins. With nothing opened it
		// grants none.
		Run(open, "native PlatformsSwitcher VungleVideoFinished");
		Assert.Equal(coins, PlayerPrefs.GetInt("CoinsCount", 0));
	}
}
