/*
 * Drives the game through the shared GameTest host with text commands (taps, waits, native
 * messages, scene loads) and checks results in three places: PlayerPrefs, the AndroidJavaObject
 * call log of bridge calls, and the labels or printed output of the last GUI frame. Each test
 * starts from an empty call log, so assertions on it see only that test's calls. Output captures
 * Console while commands run, which is how Facebook and Play Games messages are checked, and World
 * loads MainScene on a chosen mission set for the pause and game-over tests.
 */
using System;
using System.IO;
using System.Linq;
using Facebook.MiniJSON;
using Facebook.Unity;
using GooglePlayGames;
using Telrolin.External;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The social screen, the Facebook actions of the pause and game-over screens, Play Games and the Pay example.</summary>
public class SocialTests : GameTest
{
	/// <summary>
	/// xUnit builds a new instance for every test while the log is static, so clearing it here
	/// keeps Contains and Count checks from seeing calls made by earlier tests.
	/// </summary>
	public SocialTests() => AndroidJavaObject.CallLog.Clear();

	/// <summary>What the commands print, the engine's and the stand-ins' log lines included.</summary>
	internal static string Output(params string[] commands)
	{
		// Console.Out is swapped for a StringWriter and restored in finally, so a command that
		// throws does not leave later tests writing into this buffer.
		TextWriter was = Console.Out;
		var sw = new StringWriter();
		Console.SetOut(sw);
		// Each argument may chain commands with '|', so "tap 236 431|tap 968 220" runs as two
		// commands and one InlineData string can carry a whole sequence.
		try { foreach (string c in commands) Run(c.Split('|')); }
		finally { Console.SetOut(was); }
		return sw.ToString();
	}

	/// <summary>
	/// Joins the text of every label in the last GUI frame except INVITE, so a scores list compares
	/// as one string such as "1 Player 500" (rank, name, score).
	/// </summary>
	static string Labels() => string.Join(" ", GUI.LastFrame.Where(r => r.kind == "label" && r.text != "INVITE").Select(r => r.text));

	/// <summary>
	/// The short wait lets the join finish posting and listing the score before a test asserts on
	/// it.
	/// </summary>
	static void OpenSocialAndJoin() => Run("tap 236 431", "tap 448 360", "wait 0.1");

	[Fact]
	public void JoinPostsBestScoreAndListsIt()
	{
		// Joining raises Old_Score to the best Score: 300 becomes 500, and 500 is both submitted
		// and listed.
		PlayerPrefs.SetInt("Score", 500);
		PlayerPrefs.SetInt("Old_Score", 300);
		OpenSocialAndJoin();
		Assert.Equal(500, PlayerPrefs.GetInt("Old_Score"));
		Assert.Contains("[native] SubmitScore(\"YOUR_LEADERBOARD_ID\", 500)", AndroidJavaObject.CallLog);
		Assert.Equal("1 Player 500", Labels());
	}

	[Fact]
	public void FriendsListOffShowsNoFriendsScoresInSocialAndGameOver()
	{
		// These taps leave the player logged in to Facebook with the friends list off: the score 0
		// is still submitted, but no row labels appear.
		Run("tap 568 431", "tap 728 500", "tap 1048 70");
		OpenSocialAndJoin();
		Assert.True(FB.IsLoggedIn);
		Assert.Contains("[native] SubmitScore(\"YOUR_LEADERBOARD_ID\", 0)", AndroidJavaObject.CallLog);
		Assert.Equal("", Labels());

		// A rock contact ends the run on mission set 0, and the game-over screen must show its
		// Facebook button but neither a Player row nor the loading text.
		World(0);
		Run("contact Rock(Clone) Character", "tap 568 440", "wait 0.1");
		string screen = Run("gui");
		Assert.Contains("tex=GameoverGUI.m_fbBtn", screen);
		Assert.DoesNotContain("\"Player\"", screen);
		Assert.DoesNotContain("LOADING SCORES", screen);
	}

	/// <summary>
	/// In the first case B (0) and D (-5) are dropped and A and C are ranked 1 and 2 in the order
	/// given; an error result shows "No Scores found", cased differently from the empty result.
	/// </summary>
	[Theory]
	[InlineData("{'data':[{'user':{'id':'1','name':'A'},'score':50},{'user':{'id':'2','name':'B'},'score':0},{'user':{'id':'3','name':'C'},'score':30},{'user':{'id':'4','name':'D'},'score':-5}]}", null, "1 A 50 2 C 30")]
	[InlineData("{'data':[{'user':{'id':'2','name':'B'},'score':0}]}", null, "No Scores Found")]
	[InlineData("{'data':[]}", null, "No Scores Found")]
	[InlineData("{}", null, "No Scores Found")]
	[InlineData("{}", "(#200) error", "No Scores found")]
	public void ScoresKeepPositiveRowsRankedInResponseOrder(string json, string error, string shown)
	{
		OpenSocialAndJoin();
		// Single quotes keep the InlineData readable and are turned into double quotes before
		// MiniJSON parses them.
		object response = Json.Deserialize(json.Replace('\'', '"'));
		GameObject.Find("SocialGUI").SendMessage("ScoresCallback", new Result(response, error));
		// One frame is run so the labels are redrawn from the delivered result.
		Host.Frames(1);
		Assert.Equal(shown, Labels());
	}

	[Theory]
	[InlineData("tap 900 431", "[native] OpenMoreApps()")]
	[InlineData("native SocialController SubmitAchievement CgkIi7_0k9kfEAIQCg", "[native] ReportProgress(\"CgkIi7_0k9kfEAIQCg\", 1)")]
	[InlineData("tap 236 431|tap 968 220", "[native] OpenShareView(0, \"\")")]
	[InlineData("tap 236 431|tap 968 330", "[native] ShowLeaderboard(\"YOUR_LEADERBOARD_ID\")")]
	[InlineData("tap 236 431|tap 448 360|tap 968 440", "Facebook: {\"request\"")]
	[InlineData("tap 236 431|tap 968 440", null)]
	public void ButtonsReachTheBridgeAndFacebook(string commands, string printed)
	{
		// A null expectation means no Facebook request may be printed: that case taps the same
		// button as the request case but without joining first.
		string output = Output(commands);
		if (printed != null) Assert.Contains(printed, output);
		else Assert.DoesNotContain("\"request\"", output);
	}

	/// <summary>A world run on mission set `set`, whose third mission has the action.</summary>
	static void World(int set)
	{
		// TipsState 0 and a one-second wait give a running world; CurrentMissionsIndex picks the
		// set whose third mission the tests read through CurrentMission3.
		PlayerPrefs.SetInt("TipsState", 0);
		PlayerPrefs.SetInt("CurrentMissionsIndex", set);
		SceneManager.LoadNow("MainScene");
		Run("wait 1");
	}

	static void LogIn()
	{
		// Publish permission is what the share and invite actions need; invite without it leaves
		// its mission unfinished.
		FB.Init();
		FB.LogInWithPublishPermissions(new[] { "publish_actions" });
	}

	/// <summary>
	/// Escape pauses and the tap at 770 390 performs the third mission's action; only the rate
	/// action makes the OpenRateUs bridge call.
	/// </summary>
	[Theory]
	[InlineData(2, "connect", false, true)]
	[InlineData(3, "rate", false, true)]
	[InlineData(4, "like", false, true)]
	[InlineData(5, "share", true, true)]
	[InlineData(6, "invite", true, true)]
	[InlineData(6, "invite", false, false)]
	public void PauseActionsFinishTheirMission(int set, string action, bool loggedIn, bool finished)
	{
		World(set);
		Run("key escape");
		if (loggedIn) LogIn();
		string mission = PlayerPrefs.GetString("CurrentMission3");
		Assert.Equal(action, PlayerPrefs.GetString(mission + "_Action"));
		Run("tap 770 390");
		Assert.Equal(finished ? 1 : 0, PlayerPrefs.GetInt(mission + "_Finished"));
		Assert.Equal(action == "rate", AndroidJavaObject.CallLog.Contains("[native] OpenRateUs()"));
	}

	[Fact]
	public void GameoverShareFinishesShareMission()
	{
		World(5);
		LogIn();
		// as CharacterScript.ActivateGameOver opens it
		GameObject.Find("GameoverGUI").GetComponent<GameoverGUI>().enabled = true;
		// The wait lets the enabled screen draw before its button is tapped.
		Run("wait 0.1", "tap 128 90");
		Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefs.GetString("CurrentMission3") + "_Finished"));
	}

	[Fact]
	public void SocialControllerConnectsToPlayGamesAfterStart()
	{
		// Play Games setup waits about three seconds: by 3.1 s it has built and connected once,
		// and five more seconds bring exactly one more connect attempt.
		Run("wait 3.1");
		Assert.Equal(new[] { "[native] BuildGPS()", "[native] ConnectToGPS()" }, AndroidJavaObject.CallLog.Where(l => l.Contains("GPS")));
		Run("wait 5");
		Assert.Equal(2, AndroidJavaObject.CallLog.Count(l => l == "[native] ConnectToGPS()"));
	}

	[Fact]
	public void PlayGamesSignsInAndLoadsTopScoresAsRows()
	{
		Assert.IsType<PlayGamesPlatform>(Social.Active);
		Assert.True(Social.localUser.authenticated);
		var gsc = GameObject.Find("GameServiceController").GetComponent<GameServiceController>();
		string[] rows = null;
		bool failed = false;
		// Before any score is submitted the local load calls the failure callback; after
		// SubmitScore 700 it yields rows formatted rank@name@score.
		gsc.OpenLeaderboardLocalUi(r => rows = r, () => failed = true);
		Assert.True(failed);

		Run("native GameServiceController SubmitScore 700");
		gsc.OpenLeaderboardLocalUi(r => rows = r, () => failed = true);
		Assert.Equal(new[] { "1@Player@700" }, rows);
	}

	[Theory]
	[InlineData("LeaderboardUiFromUnity", "PlayGames: leaderboard UI " + GPSConstants.leaderboard_kite_surfer_scores)]
	[InlineData("OpenLeaderboardNativeUi", "[native] ShowLeaderboard(\"" + GPSConstants.leaderboard_kite_surfer_scores + "\")")]
	[InlineData("SubmitAchievement " + GPSConstants.achievement_connect_with_facebook, "Social: achievement " + GPSConstants.achievement_connect_with_facebook + " 100%")]
	public void PlayGamesCallsShowTheirUiOrReport(string message, string printed)
	{
		// Each message reaches GameServiceController through the native command and is recognised
		// by the line it prints.
		Assert.Contains(printed, Output("native GameServiceController " + message));
	}

	[Fact]
	public void PayWithTypedProductAnswersUnpaid()
	{
		// The typed product id is paid for and shown; the answer is unpaid, so the screen shows
		// the error status and a response naming coins_100.
		string shown = Run("scene PayExample", "tap 700 80", "type coins_100", "tap 568 130", "gui");
		Assert.Contains("\"coins_100\"", shown);
		Assert.Contains("Status: Error - Check log for details", shown);
		Assert.Contains("Error Response:\nPayment for coins_100 was not made", shown);
	}
}
