/*
 * Tests that play the main world through the HUD and physics contacts: dying and the count-down to
 * game over, coins, score and best score, the interstitial and Facebook on game over, pause and
 * its buttons, rewind and revive, and the tutorial. Each test sets PlayerPrefs first, then calls
 * World, which loads the scene, waits for the first obstacles, clears the native call log and
 * caches the character. Other helpers then read the character's distance (Points) and the
 * pause-timer text (Timer), or ride forward to an object (Reach). Buttons are pressed as screen
 * taps at fixed coordinates, and deaths are caused with "contact <obstacle> Character".
 */
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Death, game over, rewind, revive, pause and the tutorial, through the main world's HUD and contacts.</summary>
public class DeathTests : GameTest
{
	/// <summary>
	/// Screen coordinates of the HUD buttons: pause, rewind, headstart, skip (to game over) and
	/// watch video.
	/// </summary>
	const string c_pause = "tap 42 42", c_rewind = "tap 42 598", c_headstart = "tap 42 320", c_skip = "tap 568 440", c_watch = "tap 1094 598";

	CharacterScript m_char;

	// The main world from the host's builder, with the run's first obstacles laid.
	CharacterScript World(int tips = 0)
	{
		// TipsState 1 starts the tutorial run, as the tutorial tests below show. The default 0
		// gives a normal run.
		PlayerPrefs.SetInt("TipsState", tips);
		SceneManager.LoadNow("MainScene");
		// The 1.5 s wait lets the first obstacles appear. Clearing the log afterwards means that
		// only native calls made during the test count.
		Host.Wait(1.5f);
		AndroidJavaObject.CallLog.Clear();
		return m_char = GameObject.Find("Character").GetComponent<CharacterScript>();
	}

	static T Get<T>(string name) where T : Behaviour => GameObject.Find(name).GetComponent<T>();

	float Points => m_char.m_curveFollower.m_currPoints;

	bool Timer => m_char.m_inpManager.m_pauseTimerTxt.activeSelf;

	/// <summary>
	/// Unlike AdsTests, this matches a method name anywhere in an entry, whatever its arguments.
	/// </summary>
	static bool Called(string method) => AndroidJavaObject.CallLog.Any(l => l.Contains(method + "("));

	// Rides on until the player reaches the object (the roads run straight ahead).
	void Reach(string name)
	{
		// Up to 300 waits of 0.2 s (60 s of play), stopping once the object exists and its z is no
		// longer ahead of the character. If it is never reached, the loop simply ends and the
		// assertions that follow fail.
		for (int i = 0; i < 300 && (Host.Find(name) is not GameObject go || go.transform.position.z > m_char.transform.position.z); i++) Host.Wait(0.2f);
	}

	[Theory]
	[InlineData("", "Rock(Clone)", true)]
	[InlineData("helmet", "Rock(Clone)", false)]
	[InlineData("headstart", "Rock(Clone)", false)]
	[InlineData("board11", "Palm(Clone)", false)]
	[InlineData("board11", "Rock(Clone)", true)]
	public void ObstacleKillsUnlessHelmetHeadstartOrBoard11LetsThrough(string power, string obstacle, bool dies)
	{
		// One headstart is kept in stock so the headstart button has something to spend.
		PlayerPrefs.SetInt("HeadstartCount", 1);
		if (power == "board11") PlayerPrefs.SetInt("SelectedBoard", 11);
		World();
		if (power == "helmet") m_char.ActivateHelmet();
		if (power == "headstart") Run(c_headstart);
		// The obstacle is fetched before the contact because a surviving contact deactivates it,
		// after which Host.Find may no longer return it.
		GameObject hit = Host.Find(obstacle);

		Run($"contact {obstacle} Character");
		Assert.Equal(dies, m_char.m_characterDied);
		Assert.Equal(dies, GameManager.s_GameOver);
		// The obstacle stays active only when it killed the player. The helmet is never active
		// after a hit, because it is used up.
		Assert.Equal(dies, hit.activeSelf);
		Assert.False(m_char.m_helmetActive);
		if (dies) Assert.True(Timer);
	}

	[Fact]
	public void BrokenHelmetGuardsForAFifthOfASecondOnly()
	{
		World();
		m_char.ActivateHelmet();
		// The rock breaks the helmet, and the palm straight afterwards still falls in its short
		// grace window.
		Run("contact Rock(Clone) Character", "contact Palm(Clone) Character");
		Assert.False(m_char.m_characterDied);
		// After 0.2 s the grace has ended, so the same palm kills.
		Run("wait 0.2", "contact Palm(Clone) Character");
		Assert.True(m_char.m_characterDied);
	}

	[Theory]
	[InlineData(false, 0)]
	[InlineData(true, 100000)]
	public void DeathCountsDownOrSkipsToGameOverWithCoinsScoreAndBest(bool skip, int best)
	{
		PlayerPrefs.SetInt("CoinsCount", 100);
		PlayerPrefs.SetInt("Old_Score", best);
		World();
		Reach("Coin(Clone)");
		// Collecting one coin before dying turns the 100 stored coins into 101 at game over.
		Run("wait 1", "contact Coin(Clone) Character", "contact Rock(Clone) Character");
		// The score is the distance truncated to an int, and it is saved as Score.
		int score = (int)Points;
		Assert.True(score > 0);

		// Without a skip, game over has not appeared at 2.5 s but has by 3.1 s.
		Run(skip ? c_skip : "wait 2.5");
		Assert.Equal(skip, Get<GameoverGUI>("GameoverGUI").enabled);
		if (!skip) Run("wait 0.6");
		Assert.True(Get<GameoverGUI>("GameoverGUI").enabled);
		Assert.False(Get<IngameHUD>("IngameHUD").enabled);
		Assert.False(Timer);
		Assert.Equal(101, PlayerPrefs.GetInt("CoinsCount"));
		Assert.Equal(score, PlayerPrefs.GetInt("Score"));
		// Rows: best 0 is replaced by the run's score. A best of 100000 stays, and it is also the
		// value sent as the last argument of SubmitScore.
		Assert.Equal(System.Math.Max(score, best), PlayerPrefs.GetInt("Old_Score"));
		Assert.True(Called("SubmitScore"));
		Assert.Contains($", {System.Math.Max(score, best)})", AndroidJavaObject.CallLog.Last(l => l.Contains("SubmitScore")));
	}

	[Theory]
	[InlineData("", true)]
	[InlineData("NoAds", false)]
	[InlineData("AwardedVideoPlayed", false)]
	public void GameOverShowsInterstitialOneSecondLaterUnlessNoAdsOrVideoWatched(string pref, bool shown)
	{
		if (pref != "") PlayerPrefs.SetInt(pref, 1);
		World();
		// The interstitial is not shown 0.8 s after the skip but is shown by 1.2 s. NoAds or a
		// watched video suppresses it, and the video flag is always reset to 0.
		Run("contact Rock(Clone) Character", c_skip, "wait 0.8");
		Assert.False(Called("AdsSdkShowInterstatial"));
		Run("wait 0.4");
		Assert.Equal(shown, Called("AdsSdkShowInterstatial"));
		Assert.Equal(0, PlayerPrefs.GetInt("AwardedVideoPlayed"));
	}

	[Fact]
	public void GameOverJoinsFacebookAndListsFriendsScores()
	{
		World();
		Run("wait 1", "contact Rock(Clone) Character", c_skip);
		int best = PlayerPrefs.GetInt("Old_Score");
		Assert.Contains("GameoverGUI.m_fbJoinTxt", Run("gui"));

		// Tapping the join text logs in to Facebook. The friends' list then shows the local user's
		// name with the saved best score.
		Run("tap 568 280", "wait 0.1");
		string screen = Run("gui");
		Assert.True(FB.IsLoggedIn);
		Assert.Contains($"\"{FB.LocalUserName}\"", screen);
		Assert.Contains($"\"{best}\"", screen);
	}

	[Theory]
	[InlineData(false, "208 520", "MenuScene")]
	[InlineData(false, "388 520", "SettingsGUI")]
	[InlineData(false, "568 520", "StoreGUI")]
	[InlineData(false, "748 520", "MainScene")]
	[InlineData(true, "238 520", "MenuScene")]
	[InlineData(true, "458 520", "StoreGUI")]
	[InlineData(true, "678 520", "MainScene")]
	[InlineData(true, "898 520", "MissionsGUI")]
	[InlineData(true, "1008 90", "ShowLeaderboard")]
	public void PauseAndGameOverButtonsOpenTheirScreens(bool gameOver, string at, string target)
	{
		World();
		// Game over is reached by dying and skipping. Pause is reached with the pause button. The
		// two screens place their buttons at different x positions.
		Run(gameOver ? "contact Rock(Clone) Character" : c_pause, gameOver ? c_skip : "wait 0.1");
		MonoBehaviour screen = GameObject.Find(gameOver ? "GameoverGUI" : "PauseGUI").GetComponent<MonoBehaviour>();
		Assert.True(screen.enabled);

		Run($"tap {at}", "wait 0.1");
		if (target == "ShowLeaderboard")
			Assert.Contains("[native] ShowLeaderboard(\"YOUR_LEADERBOARD_ID\")", AndroidJavaObject.CallLog);
		else if (target.EndsWith("Scene"))
		{
			// Leaving for a scene must restore timeScale to 1 and clear the game-over flag.
			Assert.Equal(target, SceneManager.GetActiveScene().name);
			Assert.Equal(1, Time.timeScale);
			Assert.False(GameManager.s_GameOver);
		}
		else
		{
			Assert.True(GameObject.Find(target).GetComponent<MonoBehaviour>().enabled);
			Assert.False(screen.enabled);
		}
	}

	[Theory]
	[InlineData(c_pause)]
	[InlineData("key escape")]
	public void PauseShowsRunAndMissionsThenResumeCountsDownThreeSeconds(string pause)
	{
		World();
		Run(pause);
		string screen = Run("wait 0.5", "gui");
		Assert.Equal(0, Time.timeScale);
		Assert.False(Get<IngameHUD>("IngameHUD").enabled);
		Assert.Contains("\"MULTIPLIER\"", screen);
		Assert.Contains($"\"{PlayerPrefs.GetInt("GlobalMultiplier", 1)}X\"", screen);
		Assert.Contains($"\"{PlayerPrefs.GetString("CurrentMission1")}|", screen);
		Assert.Contains("tex=PauseResume", screen);
		float paused = Points;

		// At 2.5 s after Resume the three-second count-down is still running: time is frozen and
		// the distance has not changed. By 3.1 s the run continues.
		Run("tap 928 520", "wait 2.5");
		Assert.False(Get<PauseGUI>("PauseGUI").enabled);
		Assert.True(Get<IngameHUD>("IngameHUD").enabled);
		Assert.True(Timer);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(paused, Points);

		Run("wait 0.6");
		Assert.Equal(1, Time.timeScale);
		Assert.False(Timer);
		Run("wait 1");
		Assert.True(Points > paused);
	}

	[Fact]
	public void PauseSkipWithEnoughCoinsPaysAndFinishesTheMission()
	{
		PlayerPrefs.SetInt("CoinsCount", 30);
		World();
		// Skipping the mission costs 20 coins (30 becomes 10) and marks CurrentMission1 as
		// finished.
		Run(c_pause, "tap 938 230");
		Assert.Equal(10, PlayerPrefs.GetInt("CoinsCount"));
		Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefs.GetString("CurrentMission1") + "_Finished"));
	}

	[Theory]
	[InlineData(3, 0, true, "RewindSpent")]
	[InlineData(3, 1, true, "Rewind")]
	[InlineData(0, 0, false, "Rewind")]
	public void RewindSpendsOneAndPlaysBack(int count, int removeRewind, bool rewinds, string button)
	{
		PlayerPrefs.SetInt("RewindCount", count);
		PlayerPrefs.SetInt("RemoveRewind", removeRewind);
		World();
		Reach("Coin(Clone)");
		Renderer coin = Host.Find("Coin(Clone)").GetComponent<Renderer>();
		Run("contact Coin(Clone) Character", "wait 1");
		IngameHUD hud = Get<IngameHUD>("IngameHUD");
		Assert.Equal(1, hud.m_currCoins);
		float before = Points;

		Run(c_rewind, "wait 1.5");
		Assert.Equal(System.Math.Max(0, count - 1), PlayerPrefs.GetInt("RewindCount"));
		Assert.Equal(rewinds, m_char.m_rewindStarted);
		Assert.Equal(rewinds, Points < before);
		// A rewind plays back past the coin, so the coin count returns to 0 and the coin's
		// renderer is enabled again.
		Assert.Equal(rewinds ? 0 : 1, hud.m_currCoins);
		Assert.Equal(rewinds, coin.enabled);
		Assert.Contains($"tex={button}\n", Run("gui"));
		// a second press: the greyed-out button spends nothing, the unlocked one another rewind
		Run(c_rewind);
		Assert.Equal(System.Math.Max(0, count - 1 - removeRewind), PlayerPrefs.GetInt("RewindCount"));
	}

	[Fact]
	public void AfterTheRewindThePlayerBlinksInvulnerableThenTheButtonReturns()
	{
		PlayerPrefs.SetInt("RewindCount", 3);
		World();
		// 3.5 s after the rewind the playback is over but the player still cannot die. That ends
		// about 2 s later, and the button leaves RewindSpent 3 s after that.
		Run("wait 1", c_rewind, "wait 3.5");
		Assert.False(m_char.m_rewindStarted);
		Assert.False(m_char.m_charCanDie);
		Run("contact Rock(Clone) Character");
		Assert.False(m_char.m_characterDied);
		Run("wait 2");
		Assert.True(m_char.m_charCanDie);
		Run("wait 3");
		Assert.Contains("tex=Rewind\n", Run("gui"));
	}

	[Theory]
	[InlineData("rewind")]
	[InlineData("video")]
	[InlineData("vungle")]
	public void RewindOrAwardedVideoRevivesAfterDeath(string how)
	{
		PlayerPrefs.SetInt("RewindCount", 2);
		World();
		// Half a second after death the skip option is offered. Each way of reviving must hide it
		// and stop the count-down timer.
		Run("wait 1", "contact Rock(Clone) Character", "wait 0.5");
		Assert.True(Get<IngameHUD>("IngameHUD").ShowSkip);
		if (how == "rewind")
			Run(c_rewind);
		else if (how == "vungle")
			Run("native PlatformsSwitcher VungleVideoFinished");
		else
		{
			Assert.Contains("tex=IngameHUD.m_watchBtn", Run("gui"));
			Run(c_watch);
			Assert.Equal(1, PlayerPrefs.GetInt("AwardedVideoPlayed"));
		}
		Assert.False(Timer);
		Assert.False(Get<IngameHUD>("IngameHUD").ShowSkip);

		Run("wait 4");
		Assert.False(m_char.m_characterDied);
		Assert.False(GameManager.s_GameOver);
		// Only the rewind spends from the stock of 2. The awarded video and the Vungle video
		// revive for free.
		Assert.Equal(how == "rewind" ? 1 : 2, PlayerPrefs.GetInt("RewindCount"));
		float revived = Points;
		Run("wait 4");
		Assert.True(Points > revived);
		Assert.False(Get<GameoverGUI>("GameoverGUI").enabled);
	}

	[Fact]
	public void TutorialHintsShowAndWaterRewindsInsteadOfKilling()
	{
		// With no rewinds in stock, the water-triggered rewind must work without spending any.
		PlayerPrefs.SetInt("RewindCount", 0);
		World(1);
		Assert.True(GameManager.s_TutorialPlaying);
		Run("contact SwipeFingerLeft CharacterTrigger");
		Assert.True(GameObject.Find("TutorialAnimators").transform.Find("eSwipeFingerLeft").gameObject.activeSelf);

		Reach("Rock(Clone)");
		// In the tutorial a death shows no count-down timer. Touching the water trigger starts a
		// rewind instead of game over.
		Run("contact Rock(Clone) Character", "wait 0.5");
		Assert.True(m_char.m_characterDied);
		Assert.False(Timer);
		Run("contact WaterDropTrigger Character");
		Assert.True(m_char.m_rewindStarted);

		Run("wait 4");
		Assert.False(m_char.m_characterDied);
		Assert.False(GameManager.s_GameOver);
		Assert.False(Get<GameoverGUI>("GameoverGUI").enabled);
		Assert.Equal(0, PlayerPrefs.GetInt("RewindCount"));
	}

	[Fact]
	public void TutorialFinishEndsItAndTheNextRunStartsWithout()
	{
		World(1);
		Reach("TutorialFinished");
		Run("contact TutorialFinished CharacterTrigger");
		Assert.False(GameManager.s_TutorialPlaying);
		Assert.True(GameObject.Find("TutorialAnimators").transform.Find("eTutorialFinished").gameObject.activeSelf);
		float finished = Points;
		Run("wait 1");
		Assert.True(Points > finished);

		// Restarting from the pause menu ("748 520" opens MainScene) must start a run without the
		// tutorial. TipsState is read with a default of 1, so 0 proves it was written.
		Run(c_pause, "tap 748 520", "wait 1");
		Assert.Equal(0, PlayerPrefs.GetInt("TipsState", 1));
		Assert.False(GameManager.s_TutorialPlaying);
		Assert.Null(Host.Find("SwipeFingerLeft"));
	}
}
