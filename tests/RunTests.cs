/*
 * Plays the main world through the host and checks the run's rules: road and islands, lanes and
 * junction turns, jumps and slides, tilt, camera, coins and the magnet, power-up timers, score and
 * multipliers, unlocks, and the daily challenge. Play sets prefs, loads MainScene and steps two
 * frames so start-up code has run. Contact makes one physics contact and steps one frame. SpotItem
 * makes a bonus spot create one chosen item. WaitUntil steps frames until a condition holds or its
 * time runs out.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The run in the main world: road, islands, lanes, turns, tilt, camera, score, coins, power-ups, daily challenge.</summary>
public class RunTests : GameTest
{
	/// <summary>
	/// Looked up on every read, so these follow the objects of the scene loaded at the time.
	/// </summary>
	static CharacterScript Player => GameObject.Find("Character").GetComponent<CharacterScript>();
	static FollowCurve Mover => GameObject.Find("MovementParent").GetComponent<FollowCurve>();
	static IngameHUD Hud => GameObject.Find("IngameHUD").GetComponent<IngameHUD>();
	static Transform Islands => GameObject.Find("Islands").transform;
	/// <summary>
	/// The day of the year, the same unit as the day challenge prefs such as LastDCCompletedDay.
	/// </summary>
	static int Today => DateTime.Now.DayOfYear;

	// A run of the main world with these prefs (the tutorial only when tips is 1).
	static void Play(int tips = 0, params (string key, int value)[] prefs)
	{
		PlayerPrefs.SetInt("TipsState", tips);
		foreach (var p in prefs) PlayerPrefs.SetInt(p.key, p.value);
		SceneManager.LoadNow("MainScene");
		Host.Frames(2);
	}

	static void Contact(GameObject a, string b) { UnityEngine.Physics.Contact(a, Host.Find(b)); Host.Frames(1); }

	// One of a bonus spot's items, made by the spot as BonusManager asks it (no turn queued ahead).
	static GameObject SpotItem(string tag)
	{
		// Allowing wind lets a Wind item be made. Narrowing the prefab list to the tag means
		// CreateBonus can only make that item, which ends up as the spot's last child.
		IslandsManager.s_allowCreateWind = true;
		BonusSpot spot = UnityEngine.Object.FindObjectOfType<BonusSpot>();
		spot.m_bonusPrefabs = Array.FindAll(spot.m_bonusPrefabs, p => p.tag == tag);
		spot.SendMessage("CreateBonus");
		return spot.transform.GetChild(spot.transform.childCount - 1).gameObject;
	}

	static void WaitUntil(Func<bool> done, float seconds)
	{
		// Steps at most seconds divided by the frame step; for example, 6 s at a 0.02 step is 300
		// frames. Fails if the condition still does not hold.
		for (int i = 0; i < seconds / Host.FrameStep && !done(); i++) Host.Frames(1);
		Assert.True(done(), "timed out");
	}

	[Fact]
	public void TheRoadCarriesThePlayerWhileIslandsAreBuiltAheadAndPassedOnesRemoved()
	{
		Play();
		// Obstacle2 is found afresh each second as the island ahead. For 40 s it must stay within
		// 600 ahead of the mover, with two to four islands alive. By the end the first island has
		// been destroyed.
		GameObject first = Islands.Find("Obstacle1").gameObject;
		Assert.NotNull(first.transform.Find("Tricks"));
		for (int i = 0; i < 40; i++)
		{
			Run("wait 1");
			float z = Mover.transform.position.z;
			Transform ahead = Islands.Find("Obstacle2");
			Assert.True(ahead.position.z > z && ahead.position.z <= z + 600, $"island ahead at {ahead.position.z}, player at {z}");
			Assert.InRange(Islands.childCount, 2, 4);
		}
		Assert.True(Mover.transform.position.z > 1500);
		Assert.False(first);
		// The player stays on the mover's x to one decimal place.
		Assert.Equal(Mover.transform.position.x, Player.transform.position.x, 1);
	}

	[Fact]
	public void AFiniteCourseBuildsEverySegmentItQueuedThenStops()
	{
		Play();
		IslandsManager manager = UnityEngine.Object.FindObjectOfType<IslandsManager>();
		(manager.m_level3Count, manager.m_level4Count, manager.m_level5Count) = (0, 0, 1);
		var built = new System.Collections.Generic.List<GameObject>();
		for (int i = 0; i < 5; i++)
		{
			// Each call builds at most one island. The distinct values of m_lastCreated show
			// whether the last call built anything.
			manager.StartCreateCoroutine();
			Run("wait 0.3");
			if (!built.Contains(manager.m_lastCreated)) built.Add(manager.m_lastCreated);
		}
		// level 2's three islands and level 5's one; the fifth call finds the course done
		Assert.Equal(4, built.Count);
	}

	[Fact]
	public void TheTutorialIslandsComeFirstThenTheLevels()
	{
		// Tips on starts the tutorial, whose islands carry Tips children. The tutorial clears
		// TipsState within 40 s.
		Play(tips: 1);
		Assert.True(GameManager.s_TutorialPlaying);
		Assert.NotNull(Islands.Find("Obstacle2/Tips"));
		WaitUntil(() => PlayerPrefs.GetInt("TipsState") == 0, 40);
		// the junction island took the road 80 to the right; the level islands follow it
		Assert.Equal(80, Mover.transform.position.x, 0);
		Assert.Equal(0, CharacterScript.s_currMoveDir);
		// Level islands are the ones with a Tricks child; one must appear within 15 s.
		WaitUntil(() => Islands.Cast<Transform>().Any(t => t.Find("Tricks") != null), 15);
	}

	[Fact]
	public void RoadPlaneBenderLaysTheRoadAlongItsIslandsCurve()
	{
		Play();
		// The bent road runs from z 300 at its left edge, x -8.4, down to z 0 at its right edge, x
		// 8.4, with the middle vertex at z 150.
		Vector3[] road = Islands.Find("Obstacle2/Road").GetComponent<MeshFilter>().mesh.vertices;
		Assert.Equal(new Vector3(-8.4f, 0, 300), road[0]);
		Assert.Equal(new Vector3(8.4f, 0, 0), road[road.Length - 1]);
		Assert.Equal(150, road[road.Length / 2].z, 1);
		// its obstacles stay where they stand along the road
		Assert.Equal(Islands.Find("Obstacle2").position.z + 220, Islands.Find("Obstacle2/Obstacles/Palm(Clone)").position.z, 1);
	}

	[Theory]
	[InlineData("left", -1)]
	[InlineData("right", 1)]
	public void SwipesSwitchLanesWithinTheThree(string side, int lane)
	{
		Play();
		Run("swipe " + side, "wait 1");
		Assert.Equal(lane, Player.m_currRoad);
		Run("swipe " + side, "swipe " + side, "wait 1");
		Assert.Equal(lane, Player.m_currRoad);
		// Lanes are 5.6 apart, so lane 1 sits at 5.6 and lane -1 at -5.6. More swipes the same way
		// keep the outer lane, and one swipe back returns to 0.
		Assert.Equal(lane * 5.6f, Player.transform.localPosition.x, 1);
		Run($"swipe {(lane < 0 ? "right" : "left")}", "wait 1");
		Assert.Equal(0, Player.transform.localPosition.x, 1);
	}

	[Fact]
	public void ASwipeInsideTheTriggerTurnsAtTheJunction()
	{
		Play(tips: 1);
		// Waits for the junction island's swipe triggers and for the mover to be more than 110
		// past the island's start.
		WaitUntil(() => Islands.Find("Obstacle1/Tips/SwipeTriggers") != null && Mover.transform.position.z > Islands.Find("Obstacle1").position.z + 110, 25);
		Transform junction = Islands.Find("Obstacle1");
		// Inside the trigger a right swipe sets the move direction to 1 and leaves the lane at 0.
		// The turn leaves the trigger about 150 along the junction, and the rotator ends between
		// 45 and 95 degrees. The left trigger then turns back to direction 0, ending 80 to the
		// side.
		Contact(junction.Find("Tips/SwipeTriggers/SwipeTriggerRight").gameObject, "CharacterTrigger");
		Assert.True(CharacterScript.s_isInSwipeTrigger);
		Run("swipe right");
		Assert.Equal(1, CharacterScript.s_currMoveDir);
		Assert.Equal(0, Player.m_currRoad);
		WaitUntil(() => !CharacterScript.s_isInSwipeTrigger, 3);
		Assert.InRange(Mover.transform.position.z - junction.position.z, 150, 151.5f);
		Run("wait 0.5");
		Assert.InRange(GameObject.Find("RotatorParent").transform.eulerAngles.y, 45, 95);

		Contact(junction.Find("Tips/SwipeTriggers/SwipeTriggerLeft").gameObject, "CharacterTrigger");
		Run("swipe left");
		Assert.Equal(0, CharacterScript.s_currMoveDir);
		WaitUntil(() => !CharacterScript.s_isInSwipeTrigger, 3);
		Assert.InRange(Mover.transform.position.x - junction.position.x, 78, 79.5f);
		Run("wait 2");
		Assert.Equal(junction.position.x + 80, Mover.transform.position.x, 0);
	}

	[Fact]
	public void AJumpEndsOnTheWaterAndASlideUsesTheDodgeWindow()
	{
		Play();
		// Touching Water shows the fountain. A jump hides it and plays one of the jump clips. A
		// slide after landing plays the hanging dodge, while a slide inside a dodge trigger plays
		// Dodge_2.
		Animation anim = Player.m_playerObject.GetComponent<Animation>();
		Renderer fountain = GameObject.Find("WaterFountain").GetComponent<Renderer>();
		Run("contact Water CharacterTrigger");
		Assert.True(fountain.enabled);
		Run("swipe up");
		Assert.Contains(Prefabs.Jumps, j => anim.IsPlaying(j));
		Assert.False(fountain.enabled);
		Run("contact Water CharacterTrigger", "wait 1.5", "swipe down");
		Assert.True(fountain.enabled);
		Assert.True(anim.IsPlaying("Dodge_2_hang"));
		Run("wait 1.5", "contact DodgeTrigger CharacterTrigger", "swipe down");
		Assert.True(anim.IsPlaying("Dodge_2"));
	}

	[Theory]
	[InlineData(1)]
	[InlineData(-1)]
	public void TiltSteersWithinTheWalls(int side)
	{
		// Input mode 0 is tilt. After a left swipe, tilt alone carries the player to between 5.3
		// and 5.6 on the tilted side, and the lane index stays 0.
		Play(prefs: (Storage.InputModePrefName, 0));
		Run("swipe left", $"tilt {side}", "wait 3");
		Assert.InRange(Player.transform.localPosition.x * side, 5.3f, 5.6f);
		Assert.Equal(0, Player.m_currRoad);
	}

	[Theory]
	[InlineData(1)]
	[InlineData(0)]
	public void TheCameraFollowsThePlayerInBothModes(int mode)
	{
		Play(prefs: (Storage.CameraModePrefName, mode));
		Run("swipe right", "wait 2");
		Transform cam = Camera.main.transform, player = Player.transform;
		// Mode 1 keeps the camera at half the player's sideways offset. Mode 0 places it at a
		// fixed offset from the head, turned with the camera, leaning 0.92 further per full lane
		// of 5.6.
		if (mode == 1)
			Assert.Equal(player.localPosition.x * 0.5f, cam.localPosition.x, 2);
		else
		{
			Vector3 expected = GameObject.Find("Head").transform.position + cam.rotation * new Vector3(-0.2f - player.localPosition.x / 5.6f * 0.92f, 0.6f, -0.45f);
			Assert.True(Vector3.Distance(expected, cam.position) < 0.05f, $"{cam.position} vs {expected}");
		}
	}

	[Fact]
	public void APickedCoinCountsInTheRunAndHudAndPassedOnesAreMissed()
	{
		Play();
		// Picking the first coin counts it in the HUD and hides its renderer. The coins left
		// behind are flagged missed once passed; the picked one never is, and the count stays 1.
		BonusItemScript[] row = Islands.Find("Obstacle1/BonucesParent/CoinRow").GetComponentsInChildren<BonusItemScript>();
		Contact(row[0].gameObject, "Character");
		Assert.Equal(1, Hud.m_currCoins);
		Assert.Contains("\"1\"", Run("gui"));
		Assert.False(row[0].GetComponent<Renderer>().enabled);
		WaitUntil(() => row.Last().m_missed, 6);
		Assert.False(row[0].m_missed);
		Assert.Equal(1, Hud.m_currCoins);
	}

	[Theory]
	[InlineData(10, false)]
	[InlineData(20, true)]
	[InlineData(30, false)]
	public void TheMagnetPullsCoinsInItsRange(float distance, bool pulled)
	{
		Play();
		// With the magnet active the coin row is placed this far ahead of the player. Only at 20
		// is the coin set to follow, and half a second later it is within 1 of MagnetPos.
		Contact(SpotItem("Magnet"), "Character");
		Assert.True(CharacterScript.s_isMagnetActive);
		BonusItemScript coin = Islands.Find("Obstacle2/BonucesParent/CoinRow").GetComponentInChildren<BonusItemScript>();
		coin.transform.parent.position = Player.transform.position + new Vector3(0, 0, distance);
		Host.Frames(1);
		Assert.Equal(pulled, coin.m_followToChar);
		Host.Wait(0.5f);
		Assert.True(!pulled || Vector3.Distance(coin.transform.parent.position, GameObject.Find("MagnetPos").transform.position) < 1);
	}

	[Theory]
	[InlineData("2X", "2XLevel", 1, 8, 0)]
	[InlineData("Magnet", "MagnetLevel", 0, 5, 1)]
	[InlineData("Wind", "FlyLevel", 2, 8, 2)]
	[InlineData("Helmet", "HelmetLevel", 2, 11, 3)]
	public void APowerUpRunsItsBarDownOverItsLevelTimeThenEnds(string tag, string levelKey, int level, float seconds, int bar)
	{
		Play(prefs: (levelKey, level));
		// bar picks both the active flag and the HUD bar: 0 for 2X, 1 for magnet, 2 for flight and
		// 3 for helmet. With 0.3 s left the bar is at most its share of 148, e.g. 148 × 0.3 / 8 ≈
		// 5.6 plus 2 slack. 0.3 s after the end, flag and bar are both off.
		Func<bool> active = () => new[] { CharacterScript.s_is2xApplied, CharacterScript.s_isMagnetActive, Player.m_isAirMode, Player.m_helmetActive }[bar];
		GUITexture hud = Player.m_bonusHud[bar].GetComponent<GUITexture>();
		Contact(SpotItem(tag), "Character");
		Assert.True(active() && hud.transform.parent.gameObject.activeSelf);
		Host.Wait(seconds - 0.3f);
		Assert.True(active());
		Assert.InRange(hud.pixelInset.width, 1, 148f * 0.3f / seconds + 2);
		Host.Wait(0.6f);
		Assert.False(active() || hud.transform.parent.gameObject.activeSelf);
	}

	[Fact]
	public void ARewindPickupAddsARewind()
	{
		// A Rewind pickup raises the stored rewind count by one, here from 2 to 3.
		Play(prefs: ("RewindCount", 2));
		Contact(SpotItem("Rewind"), "Character");
		Assert.Equal(3, PlayerPrefs.GetInt("RewindCount"));
	}

	[Fact]
	public void HeadstartFromTheHudRunsFastForItsTimeThenEnds()
	{
		Play(prefs: ("HeadstartCount", 2));
		// The tap spends one headstart and sets the speed to 65. The headstart lasts 5 s, and its
		// end also stops the blur. Half a second later the speed is below 40 and the HUD text is
		// gone.
		Run("tap 42 320");
		Assert.True(Player.m_headStartActive);
		Assert.Equal(65, Mover.m_moveSpeed);
		Assert.Equal(1, PlayerPrefs.GetInt("HeadstartCount"));
		Run("wait 4.8");
		Assert.True(Player.m_headStartActive);
		Run("wait 0.4");
		Assert.False(Player.m_headStartActive || Camera.main.GetComponent<MotionBlur>().enabled);
		Run("wait 0.5");
		Assert.True(Mover.m_moveSpeed < 40);
		Assert.DoesNotContain("HeadstartTxt", Run("gui"));
	}

	[Theory]
	[InlineData(3, 0, false, 3)]
	[InlineData(2, 5, false, 7)]
	[InlineData(2, 5, true, 14)]
	public void TheScoreGrowsByDistanceOverTenTimesTheMultipliers(int global, int bonus, bool twoX, int multiplier)
	{
		// The multiplier is global plus bonus, doubled by 2X: 3 + 0 = 3, 2 + 5 = 7 and 7 × 2 = 14.
		// Each frame adds speed × deltaTime / 10 × multiplier points, and the HUD shows the whole
		// points one frame later.
		Play(prefs: new[] { ("GlobalMultiplier", global), ("BonusMultiplier", bonus) });
		if (twoX) Contact(SpotItem("2X"), "Character");
		float before = Mover.m_currPoints;
		Host.Frames(1);
		float after = Mover.m_currPoints;
		Assert.Equal(Mover.m_moveSpeed * Time.deltaTime / 10 * multiplier, after - before, 3);
		Host.Frames(1);
		Assert.Equal(multiplier, Hud.m_currMulti);
		Assert.Equal((int)after, Hud.m_currScore);
	}

	[Fact]
	public void SunsetAndFrozenUnlockAtTheirScores()
	{
		// A global multiplier of 5000 crosses 110000 within a few frames. Sunset unlocks at 50000
		// points and Frozen at 100000.
		Play(prefs: ("GlobalMultiplier", 5000));
		// the frame's score is checked before the frame adds its distance
		for (float points = 0; points < 110000; points = Mover.m_currPoints)
		{
			Host.Frames(1);
			Assert.Equal(points >= 50000 ? 1 : 0, PlayerPrefs.GetInt("SunsetUnlocked"));
			Assert.Equal(points >= 100000 ? 1 : 0, PlayerPrefs.GetInt("FrozenUnlocked"));
		}
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ABonusSpotMakesOneItemAndOncePerRunTheNextDailyPart(bool completedToday)
	{
		// All spots under one island hold at most one item in total. With today's challenge at
		// part 3, exactly one DCPart with index 3 is on the course unless today's challenge is
		// already completed. All other items are power-ups.
		int year = DateTime.Now.Year;
		Play(prefs: new[] { ("NextDCIndex", 3), ("LastDCPlayedYear", year), ("LastDCPlayedDay", Today),
			("LastDCCompletedYear", year), ("LastDCCompletedDay", completedToday ? Today : Today - 1) });
		BonusSpot[] spots = UnityEngine.Object.FindObjectsOfType(typeof(BonusSpot)).Cast<BonusSpot>().ToArray();
		Assert.NotEmpty(spots);
		Assert.All(spots.GroupBy(s => s.transform.parent), m => Assert.InRange(m.Sum(s => s.transform.childCount), 0, 1));
		BonusItemScript[] items = spots.SelectMany(s => s.GetComponentsInChildren<BonusItemScript>()).ToArray();
		Assert.Equal(completedToday ? 0 : 1, items.Count(i => i.tag == "DCPart"));
		Assert.All(items.Where(i => i.tag == "DCPart"), i => Assert.Equal(3, i.m_dcBonusIndex));
		Assert.All(items.Where(i => i.tag != "DCPart"), i => Assert.Contains(i.tag, new[] { "2X", "Magnet", "Wind", "Helmet", "Rewind" }));
		// a power-up once the part is made or today's is completed; no flight while a turn is queued ahead
		IslandsManager.s_allowCreateWind = true;
		int before = spots[0].transform.childCount;
		spots[0].SendMessage("CreateBonus");
		Assert.Equal(before + 1, spots[0].transform.childCount);
		Assert.NotEqual("DCPart", spots[0].transform.GetChild(before).tag);
		// With wind disallowed and only Wind prefabs left, CreateBonus makes nothing.
		IslandsManager.s_allowCreateWind = false;
		spots[0].m_bonusPrefabs = Array.FindAll(spots[0].m_bonusPrefabs, p => p.tag == "Wind");
		spots[0].SendMessage("CreateBonus");
		Assert.Equal(before + 1, spots[0].transform.childCount);
	}

	[Fact]
	public void ChallengeLastCompletedAndPlayedLastYearStartsANewDay()
	{
		// Play and completion both dated day 366 of last year count as a new day: DayChanged
		// becomes 1, and the index and the completed flag reset to 0.
		int lastYear = DateTime.Now.Year - 1;
		Play(prefs: new[] { ("NextDCIndex", 3), ("DCCompleted", 1), ("LastDCPlayedYear", lastYear), ("LastDCPlayedDay", 366),
			("LastDCCompletedYear", lastYear), ("LastDCCompletedDay", 366) });
		Assert.Equal((1, 0, 0), (PlayerPrefs.GetInt("DayChanged"), PlayerPrefs.GetInt("NextDCIndex"), PlayerPrefs.GetInt("DCCompleted")));
	}

	[Fact]
	public void TheLastDailyPartCompletesTheChallengeAndItsRewardComesAtGameOver()
	{
		// Part 4 is the last. Picking it shows bar 4, completes the challenge, resets the index to
		// 0 and stamps today. The bar hides after about 3 s.
		Play(prefs: new[] { ("NextDCIndex", 4), ("LastDCPlayedYear", DateTime.Now.Year), ("LastDCPlayedDay", Today) });
		GameObject part = UnityEngine.Object.FindObjectsOfType(typeof(BonusItemScript)).Cast<BonusItemScript>().Single(b => b.tag == "DCPart").gameObject;
		Contact(part, "Character");
		GameObject bar = Player.m_dcBarTxt.gameObject;
		Assert.True(bar.activeSelf);
		Assert.Equal("DCBar4", Player.m_dcBarTxt.texture.name);
		Assert.Equal(1, PlayerPrefs.GetInt("DCCompleted"));
		Assert.Equal(0, PlayerPrefs.GetInt("NextDCIndex"));
		Assert.Equal(Today, PlayerPrefs.GetInt("LastDCCompletedDay"));
		Run("wait 3.1");
		Assert.False(bar.activeSelf);

		string[] rewards = { "HeadstartCount", "RewindCount", "BonusMultiplier", "CoinsCount" };
		int[] before = rewards.Select(k => PlayerPrefs.GetInt(k)).ToArray();
		// The rock and the water drop end the run. The reward popup shows within 8 s, and exactly
		// one reward from the fixed list is granted, with the run's own coins taken out of the
		// coin change. Game over appears only about 5 s later, with the HUD off.
		Run("contact Rock(Clone) Character", "contact WaterDropTrigger Character");
		Assert.NotEqual(Vector3.zero, Player.m_waterCollidePosition);
		GameObject popup = Player.m_dcComplTxt.gameObject;
		WaitUntil(() => popup.activeSelf, 8);
		int[] gained = rewards.Select((k, i) => PlayerPrefs.GetInt(k) - before[i] - (k == "CoinsCount" ? Hud.m_currCoins : 0)).ToArray();
		Assert.Contains(string.Join(",", gained), new[] { "1,0,0,0", "0,1,0,0", "0,2,0,0", "0,0,5,0", "3,0,0,0", "0,3,0,0", "5,0,0,0", "0,0,0,100", "0,0,0,200", "0,0,0,300", "0,0,0,500", "0,0,0,1000" });
		Assert.False(GameObject.Find("GameoverGUI").GetComponent<GameoverGUI>().enabled);
		Run("wait 5.1");
		Assert.False(popup.activeSelf || Hud.enabled);
		Assert.True(GameObject.Find("GameoverGUI").GetComponent<GameoverGUI>().enabled);
	}

	[Fact]
	public void TheDailyMultiplierRewardCountsInTheScore()
	{
		Play();
		GameObject popup = Player.m_dcComplTxt.gameObject;
		// Each show of the popup grants a random reward, so it is shown and hidden, at most 200
		// times, until one grants the bonus multiplier of 5. With the global multiplier at 1 the
		// HUD then shows 6.
		for (int i = 0; i < 200 && PlayerPrefs.GetInt("BonusMultiplier") == 0; i++) { popup.SetActive(true); popup.SetActive(false); }
		Host.Frames(1);
		Assert.Equal(6, Hud.m_currMulti);
	}

	[Fact]
	public void TheIslandTriggersActOnTheirContacts()
	{
		Play(prefs: ("CurrentMissionsIndex", 2));
		// Set 2 has the palms mission, so the BetweenPalms trigger counts 1. A springboard after
		// water hides the fountain. The kite trigger lifts KiteAnimator to 6 and back to 0 on
		// exit. The dodge trigger's enter and exit set and clear its flag.
		Run("contact BetweenPalms CharacterTrigger");
		Assert.Equal(1, PlayerPrefs.GetInt("Jump between palms 10 times_Progress"));

		Renderer fountain = GameObject.Find("WaterFountain").GetComponent<Renderer>();
		Run("contact Water CharacterTrigger", "contact Springboard CharacterTrigger");
		Assert.False(fountain.enabled);

		Transform kite = GameObject.Find("KiteAnimator").transform;
		Run("contact KiteTrigger Kite");
		Assert.Equal(6, kite.localPosition.y);
		Run("contact KiteTrigger Kite exit");
		Assert.Equal(0, kite.localPosition.y);

		Run("contact DodgeTrigger CharacterTrigger");
		Assert.True(CharacterScript.s_isInDodgeTrigger);
		Run("contact DodgeTrigger CharacterTrigger exit");
		Assert.False(CharacterScript.s_isInDodgeTrigger);
	}

	[Fact]
	public void IslandsManagerTestBuildsItsFirstSegmentsAndTheNextWhenAsked()
	{
		Play();
		IslandsManager host = UnityEngine.Object.FindObjectOfType<IslandsManager>();
		GameObject course = new GameObject("TestIslands");
		IslandsManagerTest test = null;
		// IslandsManagerTest is added during a scene build so its start-up runs, using the scene
		// manager's prefabs and level counts of 2, 3, 3, 3 and 10. Its first island sits at z 250
		// with five bonus items. Each later call adds one island 300 further on (550, 850, 1150),
		// always named Obstacle2, with one bonus item per Spot child.
		PlayerLoop.BuildScene(() => test = Kit.Add<IslandsManagerTest>(new GameObject("CourseTest") { transform = { parent = GameObject.Find("RotatorParent").transform } }, m =>
		{
			m.m_parentObj = course;
			m.m_seaSides = new[] { new GameObject("TestSea1"), new GameObject("TestSea2") };
			m.m_coinPrefab = host.m_coinPrefab;
			m.m_prefabs = new System.Collections.Generic.List<GameObject>();
			(m.m_level1Obs, m.m_level2Obs, m.m_level3Obs, m.m_level4Obs, m.m_level5Obs) = (host.m_level1Obs, host.m_level2Obs, host.m_level3Obs, host.m_level4Obs, host.m_level5Obs);
			(m.m_level1Count, m.m_level2Count, m.m_level3Count, m.m_level4Count, m.m_level5Count) = (2, 3, 3, 3, 10);
		}));
		Assert.Equal(1, course.transform.childCount);
		Transform first = course.transform.Find("Obstacle1");
		Assert.Equal(new Vector3(0, 0, 250), first.position);
		Assert.Equal(5, first.Find("BonucesParent").GetComponentsInChildren<BonusItemScript>().Length);
		for (int i = 1; i <= 3; i++)
		{
			test.StartCreateCoroutine();
			Run("wait 1");
			Assert.Equal(i + 1, course.transform.childCount);
			Assert.Equal(250 + 300 * i, test.m_lastCreated.transform.position.z);
			Assert.Equal("Obstacle2", test.m_lastCreated.name);
			Transform bonuses = test.m_lastCreated.transform.Find("BonucesParent");
			Assert.Equal(bonuses.GetComponentsInChildren<Transform>().Count(t => t.name.StartsWith("Spot")), bonuses.GetComponentsInChildren<BonusItemScript>().Length);
		}
	}
}
