/*
 * Checks missions: the three current ones named by CurrentMission1 to 3, and their progress
 * strings and finished flags, stored in PlayerPrefs under keys built from the mission's own text.
 * StartRun loads the main scene on a chosen set with the tutorial off. Tests then either act
 * through the game (taps, contacts, waits) or call StatsManager.RegisterAction directly, and read
 * the saved progress. Achievement reports are read from the native call log, which is cleared
 * first so only the test's own calls remain.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Action = StatsManager.EStatsAction;

/// <summary>Missions: the list in sets of three, their progress in a run, the set advance, the skip, the rewind, and the screens that show them.</summary>
public class MissionsTests : GameTest
{
	/// <summary>
	/// Progress and finish state are stored per mission, keyed by the mission's text plus a suffix.
	/// </summary>
	static string Progress(string mission) => PlayerPrefs.GetString(mission + "_ProgressString");

	static bool Finished(string mission) => PlayerPrefs.GetInt(mission + "_Finished") == 1;

	static bool Enabled<T>() where T : Behaviour => GameObject.Find(typeof(T).Name).GetComponent<T>().enabled;

	static string[] Current() => Enumerable.Range(1, 3).Select(i => PlayerPrefs.GetString("CurrentMission" + i)).ToArray();

	/// <summary>
	/// A mission counts as reported when the log holds a ReportProgress call with its stored play
	/// id and a value of 1.
	/// </summary>
	static bool Reported(string mission) => AndroidJavaObject.CallLog.Contains($"[native] ReportProgress(\"{PlayerPrefs.GetString(mission + "_PlayId")}\", 1)");

	/// <summary>A run of the main world, tutorial off, on mission set `set`, one second in.</summary>
	static StatsManager StartRun(int set)
	{
		// Clearing the log first means Reported sees only calls from this run.
		AndroidJavaObject.CallLog.Clear();
		PlayerPrefs.SetInt("TipsState", 0);
		PlayerPrefs.SetInt("CurrentMissionsIndex", set);
		SceneManager.LoadNow("MainScene");
		Run("wait 1");
		return GameObject.Find("StatsManager").GetComponent<StatsManager>();
	}

	[Fact]
	public void MissionsShowInMissionsScreenLoadingScreenAndPauseScreen()
	{
		// Set 0 is the starting set on a fresh profile. The menu tap opens the missions screen,
		// which lists its three texts.
		string[] set0 = { "Score 100 in one surf", "Collect 30 coins in one surf", "Use 1 rewind" };
		Assert.Equal(set0, Current());
		string screen = Run("tap 900 209", "gui");
		Assert.All(set0, m => Assert.Contains($"\"{m}\"", screen));

		PlayerPrefs.SetInt("TipsState", 0);
		// Closes the missions screen and leads to the main world's loading screen, which one frame
		// later shows the same three missions.
		Run("tap 1048 70", "tap 568 209");
		Input.Tap(298, 320);
		Host.Frames(1);
		Assert.Equal(set0, new[] { 1, 2, 3 }.Select(i => GameObject.Find("MissionText" + i).GetComponent<GUIText>().text));

		Host.Settle();
		// Escape pauses the run. The pause screen shows each mission with its progress after a
		// bar. Only the score mission's prefix is checked, since the score keeps moving.
		Run("wait 1", "key escape", "wait 0.1");
		string pause = Run("gui");
		Assert.Contains("\"Score 100 in one surf|", pause);
		Assert.Contains("\"Collect 30 coins in one surf|0 out of 30\"", pause);
		Assert.Contains("\"Use 1 rewind|1 left\"", pause);
	}

	[Fact]
	public void RunMovesScoreCoinsCollectAndStatsMissions()
	{
		StartRun(22);
		// Set 22 holds the jump-and-slide mission: one jump then a slide counts once, leaving 9 of
		// 10. Any score above zero shows in the score mission.
		Run("swipe up", "wait 0.2", "swipe down", "wait 0.1");
		Assert.Equal("9 left", Progress("Jump and slide quickly 10 times in one surf"));
		Assert.Matches(@"^[1-9]\d* out of 35000$", Progress("Score 35000 in one surf"));

		StartRun(17);
		string[] powerUps = { "2X", "Magnet", "Wind", "Helmet", "Rewind" };
		// Picks any power-up on the course by its tag, so the contact counts toward the power-up
		// mission. The coin counts one toward 500.
		string powerUp = UnityEngine.Object.FindObjectsOfType(typeof(BonusItemScript)).First(b => powerUps.Contains(((Component)b).tag)).name;
		Run("contact Coin(Clone) Character", $"contact {powerUp} Character", "wait 0.1");
		Assert.Equal("1 out of 500", Progress("Collect 500 coins in one surf"));
		Assert.Equal("19 left", Progress("Collect 20 power-ups in one surf"));
	}

	[Fact]
	public void FinishingAllThreeAdvancesSetAndMultiplierAndReportsAchievement()
	{
		// Two of set 0's missions are marked finished beforehand. Scoring 100 within 35 s finishes
		// the third, which moves CurrentMissionsIndex to 1, raises GlobalMultiplier from 1 to 2
		// and loads set 1's missions.
		PlayerPrefs.SetInt("Collect 30 coins in one surf_Finished", 1);
		PlayerPrefs.SetInt("Use 1 rewind_Finished", 1);
		StartRun(0);
		Assert.Equal(1, PlayerPrefs.GetInt("GlobalMultiplier", 1));

		Run("wait 35");
		Assert.True(Finished("Score 100 in one surf"));
		Assert.True(Reported("Score 100 in one surf"));
		Assert.Equal(1, PlayerPrefs.GetInt("CurrentMissionsIndex"));
		Assert.Equal(2, PlayerPrefs.GetInt("GlobalMultiplier"));
		Assert.Equal(new[] { "Collect 2 magnets in one surf", "Score 400 in one surf", "Collect 50 coins in one surf" }, Current());
	}

	[Fact]
	public void SkipCostsCoinsAndWithoutThemDialogYesOpensStoreOnCoinsTab()
	{
		// With 30 coins the first skip costs 20, leaving 10, and marks the score mission finished
		// and skipped. The second skip needs more than the 10 left, so nothing is spent and a
		// native dialog opens instead.
		PlayerPrefs.SetInt("CoinsCount", 30);
		AndroidJavaObject.CallLog.Clear();
		Run("tap 900 209", "tap 1002 260");
		Assert.Equal(10, PlayerPrefs.GetInt("CoinsCount"));
		Assert.True(Finished("Score 100 in one surf"));
		Assert.Equal(1, PlayerPrefs.GetInt("Score 100 in one surf_Skipped"));
		Assert.Contains("MissionsGUI.m_checkBoxTxts1", Run("gui"));

		Run("tap 1002 370");
		Assert.Equal(10, PlayerPrefs.GetInt("CoinsCount"));
		Assert.False(Finished("Collect 30 coins in one surf"));
		Assert.Contains(AndroidJavaObject.CallLog, l => l.StartsWith("[native] OpenDialog(\"MissionsGUI\", \"Not enough coins!\""));

		// A Yes answer from the native dialog closes the missions screen and opens the store on
		// its coins tab.
		Run("native NativeEventsController NativeDialogResult Yes", "wait 0.5");
		Assert.False(Enabled<MissionsGUI>());
		string store = Run("gui");
		Assert.Contains("tex=StoreGUI.m_btnTxts7", store);
		Assert.Contains("\"1000 COINS\"", store);

		// the store hands back to the missions screen
		Run("tap 1048 70", "wait 0.1");
		Assert.True(Enabled<MissionsGUI>());
	}

	[Fact]
	public void SettingsActionOpensSettingsThatHandBackToMissions()
	{
		// Set 2's first row carries a settings action. Its camera row sets CameraMode to 0, and
		// closing settings returns to the missions screen.
		PlayerPrefs.SetInt("CurrentMissionsIndex", 2);
		SceneManager.LoadNow("MenuScene");
		Run("tap 900 209", "tap 758 260");
		Assert.True(Enabled<SettingsGUI>());

		// the camera row, then close
		Run("tap 728 430", "tap 1048 70");
		Assert.Equal(0, PlayerPrefs.GetInt("CameraMode", 1));
		Assert.True(Enabled<MissionsGUI>());
	}

	/// <summary>The third row's action on the sets that have one; invite and share need a Facebook login.</summary>
	[Theory]
	[InlineData(2, "connect", false, true)]
	[InlineData(3, "rate", false, true)]
	[InlineData(4, "like", false, true)]
	[InlineData(5, "share", true, true)]
	[InlineData(6, "invite", true, true)]
	[InlineData(6, "invite", false, false)]
	public void ActionButtonFinishesItsMission(int set, string action, bool loggedIn, bool finished)
	{
		// The third mission's stored action must match the case. Logging in through the Facebook
		// SDK first lets share and invite finish; without a login invite stays unfinished. Only
		// rate opens the native rate dialog.
		PlayerPrefs.SetInt("CurrentMissionsIndex", set);
		SceneManager.LoadNow("MenuScene");
		AndroidJavaObject.CallLog.Clear();
		if (loggedIn) { Facebook.Unity.FB.Init(); Facebook.Unity.FB.LogInWithPublishPermissions(); }
		string mission = Current()[2];
		Assert.Equal(action, PlayerPrefs.GetString(mission + "_Action"));
		Run("tap 900 209", "tap 758 480");
		Assert.Equal(finished, Finished(mission));
		Assert.Equal(action == "rate", AndroidJavaObject.CallLog.Contains("[native] OpenRateUs()"));
	}

	[Fact]
	public void ActionFinishReportsItsAchievementInTheFirstSetAndOneReachedAfterButSkipsDoNot()
	{
		// Set 2 with 80 coins. Skipping the first two rows and using the third row's action
		// finishes the set and moves on; the next set's third mission is used as well. Exactly two
		// reports appear, so the two skips reported nothing.
		PlayerPrefs.SetInt("CurrentMissionsIndex", 2);
		PlayerPrefs.SetInt("CoinsCount", 80);
		SceneManager.LoadNow("MenuScene");
		AndroidJavaObject.CallLog.Clear();
		Run("tap 900 209", "tap 1002 260", "tap 1002 370", "tap 758 480");
		Assert.Equal("Rate Kite Surfer", Current()[2]);
		Run("tap 758 480");
		Assert.Equal(new[] { "[native] ReportProgress(\"CgkIi7_0k9kfEAIQCg\", 1)", "[native] ReportProgress(\"CgkIi7_0k9kfEAIQDQ\", 1)" },
			AndroidJavaObject.CallLog.Where(l => l.Contains("ReportProgress")));
	}

	[Fact]
	public void CloseFromGameOverReturnsToIt()
	{
		// The rock ends the run. The two taps lead from game over to the missions screen, hiding
		// game over; closing missions must bring game over back.
		StartRun(0);
		Run("contact Rock(Clone) Character", "tap 568 440", "tap 898 520");
		Assert.False(Enabled<GameoverGUI>());
		Run("tap 1048 70");
		Assert.False(Enabled<MissionsGUI>());
		Assert.True(Enabled<GameoverGUI>());
	}

	[Fact]
	public void EscapeThatClosesTheirStoreLeavesMissionsOpen()
	{
		// Opens the missions screen, then its store link. Escape must close only the store.
		Run("tap 900 209", "tap 928 150");
		Assert.True(Enabled<StoreGUI>());
		Run("key escape", "wait 0.1");
		Assert.False(Enabled<StoreGUI>());
		Assert.True(Enabled<MissionsGUI>());
	}

	[Fact]
	public void RewindRestoresProgressButKeepsTheUsedRewindCounted()
	{
		// One coin counts 1 of 30. A rewind from the HUD, four seconds later, puts the progress
		// back to 0 while the rewind mission stays finished and reported.
		StartRun(0);
		Run("contact Coin(Clone) Character", "wait 0.1");
		Assert.Equal("1 out of 30", Progress("Collect 30 coins in one surf"));

		Run("tap 42 598", "wait 4");
		Assert.Equal("0 out of 30", Progress("Collect 30 coins in one surf"));
		Assert.True(Finished("Use 1 rewind"));
		Assert.True(Reported("Use 1 rewind"));
	}

	/// <summary>Each mission type's rules: the actions (comma-separated) a run registers, and the progress the mission shows.</summary>
	[Theory]
	[InlineData(4, "ePickCoin", "Score 250 without collecting coins", "0 out of 250")]
	[InlineData(5, "ePickMagnet", "Score 1500 without power-ups", "0 out of 1500")]
	[InlineData(1, "ePickCoin,ePickCoin,eMissCoin", "Collect 50 coins in one surf", "2 out of 50")]
	[InlineData(15, "ePickCoin", "Collect 30 coins while flying in one surf", "0 out of 30")]
	[InlineData(11, "ePickMagnet,ePickMagnet,ePickMagnet,ePickMagnet,ePickHelmet", "Collect 3 magnets and 3 helmets in one surf", "2 left")]
	[InlineData(0, "ePickRewind", "Use 1 rewind", "1 left")]
	[InlineData(8, "eUseRewind", "Use 3 rewinds after fail in one surf", "3 left")]
	[InlineData(22, "eJumpSlide,eJump,eSlide,eTurn", "Jump and slide quickly 10 times in one surf", "9 left")]
	[InlineData(2, "eJumpBetweenPalms,eJumpOverBridge", "Jump between palms 10 times", "9 left")]
	public void MissionCountsByItsTypeRules(int set, string actions, string mission, string shown)
	{
		// Actions are registered by enum name straight on StatsManager, then a short wait lets
		// progress be saved. Two picks and a miss show 2 of 50. A coin pick holds the no-coins
		// score mission at 0. Four magnets and one helmet count 3 plus 1 of 6, so 2 left. Only
		// eJumpSlide counts for the jump-and-slide mission.
		StatsManager stats = StartRun(set);
		foreach (string a in actions.Split(','))
			stats.RegisterAction((Action)Enum.Parse(typeof(Action), a));
		Run("wait 0.1");
		Assert.Equal(shown, Progress(mission));
	}

	[Theory]
	[InlineData(1, "", "ePickMagnet,ePickMagnet", "Collect 2 magnets in one surf")]
	[InlineData(2, "CameraMode", "eNone", "Play in 'Close' camera mode")]
	[InlineData(3, "InputMode", "eNone", "Play in 'Tilt' control mode")]
	public void FinishedMissionIsSavedAndReported(int set, string modeSetTo0, string actions, string mission)
	{
		// For the mode missions the mode pref is set to 0 before loading. The mission is finished
		// and reported right after RegisterAction returns, with no wait, even for eNone.
		if (modeSetTo0 != "") PlayerPrefs.SetInt(modeSetTo0, 0);
		StatsManager stats = StartRun(set);
		foreach (string a in actions.Split(','))
			stats.RegisterAction((Action)Enum.Parse(typeof(Action), a));
		Assert.True(Finished(mission));
		Assert.True(Reported(mission));
	}
}
