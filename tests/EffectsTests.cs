/*
 * Checks the visual helpers of the scenes: camera image effects, island fade-ins, scrolling and
 * flipping textures, followers, HUD animations and menu animators. Each test drives the host's
 * clock and input with Run commands such as "wait", "swipe" and "contact", then reads components
 * directly or through the "gui" dump. Tests that call World first set the tips pref and load the
 * main scene. Tests that skip World work on the menu scene the host starts in.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The scenes' effects, animators and followers, as the host's scenes join them.</summary>
public class EffectsTests : GameTest
{
	/// <summary>
	/// Loads the main scene with this tips state: 0 starts the run without the tutorial and 1 with
	/// it. The single frame after loading lets start-up code run before a test reads the scene's
	/// objects.
	/// </summary>
	static void World(int tips = 0)
	{
		PlayerPrefs.SetInt("TipsState", tips);
		SceneManager.LoadNow("MainScene");
		Host.Frames(1);
	}

	/// <summary>
	/// Finds a scene object by name through the host and returns its component of type T.
	/// </summary>
	static T Get<T>(string name) where T : Component => Host.Find(name).GetComponent<T>();

	static CharacterScript Character => Get<CharacterScript>("Character");

	// ---- image effects on the camera ----

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void GlassDistortionRunsItsFramesWhenLandingFromASlideThenSwitchesOff(bool slide)
	{
		World();
		GlassDistortionEffect glass = Camera.main.GetComponent<GlassDistortionEffect>();
		// The jump comes first. With the extra swipe down, the Water contact switches the glass
		// effect on and adds it to the gui dump; without it the effect stays off and the test ends
		// there.
		Run("wait 1", "swipe up");
		if (slide) Run("swipe down");
		string screen = Run("contact Water CharacterTrigger", "gui");
		Assert.Equal(slide, glass.enabled);
		Assert.Equal(slide, screen.Contains("effect   GlassDistortionEffect"));
		if (!slide) return;

		// About 0.15 s in, the normal map is one of its numbered frames. By about 0.55 s it has
		// reached frame 9, and the effect has switched itself off and left the dump.
		Run("wait 0.15");
		Assert.Matches("GlassNormal[1-9]", glass.m_normalMap.name);
		Run("wait 0.4");
		Assert.False(glass.enabled);
		Assert.Equal("GlassNormal9", glass.m_normalMap.name);
		Assert.DoesNotContain("GlassDistortionEffect", Run("gui"));
	}

	/// <summary>
	/// The taps hit the HUD's headstart and rewind buttons. HeadstartCount is set to 1 so the
	/// headstart button has one to spend.
	/// </summary>
	[Theory]
	[InlineData("tap 42 320", 5.5f)]	// headstart: on for its 5 seconds
	[InlineData("tap 42 598", 3f)]		// rewind: on until it stops
	public void MotionBlurRunsWhileHeadstartOrRewindRuns(string button, float runTime)
	{
		PlayerPrefs.SetInt("HeadstartCount", 1);
		World();
		// After two seconds of plain running no blur shows. The tap turns it on, and it is off
		// again after the case's run time.
		Run("wait 2");
		Assert.DoesNotContain("effect   MotionBlur", Run("gui"));
		Assert.Contains("effect   MotionBlur", Run(button, "gui"));
		Run("wait " + runTime);
		Assert.False(Camera.main.GetComponent<MotionBlur>().enabled);
	}

	// ---- island and obstacle effects ----

	[Fact]
	public void OpeningIslandShowsItsObstaclesOneByOneAndFadesThemByDistance()
	{
		World();
		// The newest island's obstacles start inactive and are switched on one after another, with
		// the grove third.
		Transform island = Get<IslandsManager>("IslandsManager").m_lastCreated.transform;
		Transform grove = island.Find("Obstacles/PalmGrove(Clone)");
		Run("wait 1.2");
		Assert.False(grove.gameObject.activeSelf);	// rock at 0.5 s, palm at 1 s, the grove third
		Run("wait 0.4");
		Assert.True(grove.gameObject.activeSelf);
		// The last renderer under the grove is its farthest tree. It stays hidden while more than
		// 300 ahead of the camera. The loop steps frames, at most 900, until the gap falls to 290.
		// By then the tree must show and play its shake clip.
		Renderer tree = grove.GetComponentsInChildren<Renderer>().Last();
		Assert.True(tree.transform.position.z - Camera.main.transform.position.z > 300);
		Assert.False(tree.enabled);
		for (int i = 0; i < 900 && tree.transform.position.z - Camera.main.transform.position.z > 290; i++) Host.Frames(1);
		Assert.True(tree.enabled);
		Assert.True(tree.GetComponent<Animation>().IsPlaying("ShakeWoodObj"));
	}

	[Fact]
	public void LaidIslandFadesInThenTurnsSelfIlluminated()
	{
		World();
		// Reads the renderer's material instance, so shader and colour changes the island makes
		// later show up here.
		Material ground = Get<IslandsManager>("IslandsManager").m_lastCreated.transform.Find("IslandMesh").GetComponent<Renderer>().material;
		// At 0.6 s the ground is mid-fade, with alpha between 0.4 and 0.6. By 1.35 s it has
		// switched to the self-illuminated shader with a fixed tint.
		Run("wait 0.6");
		Assert.Equal(Storage.TransparentShader, ground.shader.name);
		Assert.InRange(ground.color.a, 0.4f, 0.6f);
		Run("wait 0.75");
		Assert.Equal(Storage.IlluminShader, ground.shader.name);
		Assert.Equal(new Color(0.9f, 0.8f, 0.6f), ground.color);
	}

	[Fact]
	public void CloudsScrollAndCoinMaterialFlipsItsFrames()
	{
		World();
		Material coin = Get<CoinAnimatorScript>("CoinAnimator").m_targetMaterial;
		Material clouds = Get<Renderer>("Clouds").material;
		// Two reads 0.1 s apart must see different coin frames. The clouds scroll at 0.05 a
		// second, so after about 0.2 s the offset is near 0.01; the range allows for frame timing.
		Run("wait 0.1");
		string frame = coin.mainTexture.name;
		Run("wait 0.1");
		Assert.NotEqual(frame, coin.mainTexture.name);
		Assert.InRange(clouds.mainTextureOffset.x, 0.008f, 0.013f);	// 0.05 a second
	}

	[Fact]
	public void MenuIslandsDriftBackUntilPastTheirDistance()
	{
		// This runs in the starting menu scene. The island moves back about 50 a second. By 3.2 s
		// it has passed its distance and been destroyed, which Unity's bool conversion of the
		// destroyed transform reports as false.
		Transform island = GameObject.Find("MenuIsland0").transform;
		float z = island.position.z;
		Run("wait 1");
		Assert.InRange(z - island.position.z, 48f, 52f);
		Run("wait 2.2");
		Assert.False(island);
	}

	// ---- followers ----

	[Fact]
	public void FollowersTrackTheirTargets()
	{
		World();
		Transform kite = GameObject.Find("KiteParent").transform, coinsPos = GameObject.Find("CoinsPos").transform;
		// Picks the coin farthest along z and remembers its height. After the waits it must have
		// closed at least half its height gap to CoinsPos.
		Transform coin = GameObject.FindGameObjectsWithTag("Coin").OrderBy(c => c.transform.position.z).Last().transform;
		float coinY = coin.position.y;
		// After a left swipe the character sits below -1 in x, and CoinsPos has followed it to
		// within 0.1.
		Run("wait 1", "swipe left", "wait 1");
		Assert.InRange(kite.position.y - kite.GetComponent<FollowPoint>().m_targetObj.position.y, -0.1f, 0.1f);
		Assert.InRange(coinsPos.localPosition.x - Character.transform.localPosition.x, -0.1f, 0.1f);
		Assert.True(Character.transform.localPosition.x < -1);
		Assert.True(Mathf.Abs(coin.position.y - coinsPos.position.y) < Mathf.Abs(coinY - coinsPos.position.y) / 2);
		// The clouds stay 150 above MovementParent and copy its rotation exactly.
		Transform clouds = GameObject.Find("Clouds").transform, mover = GameObject.Find("MovementParent").transform;
		Assert.True(Vector3.Distance(mover.position + new Vector3(0, 150, 0), clouds.position) < 2);
		Assert.Equal(mover.rotation, clouds.rotation);
	}

	[Fact]
	public void MenuRoadSweepsItsFirstWaypoint()
	{
		// The first waypoint of the menu road swings sideways; after one second its x is near -2.
		Transform start = GameObject.Find("MenuRoad").transform.GetChild(0);
		Run("wait 1");
		Assert.InRange(start.position.x, -2.2f, -1.8f);
	}

	// ---- HUD and menu helpers ----

	[Fact]
	public void TutorialHintAnimatesItsFramesThenHides()
	{
		// With tips on, the first island carries the swipe hint. Touching its trigger shows the
		// hint's animated frames, frame 3 after 0.3 s. The hint is still there at 1.8 s and gone
		// by 2.4 s.
		World(1);
		Run("contact Obstacle1/Tips/SwipeFingerLeft CharacterTrigger", "wait 0.3");
		Assert.Contains("guitex   eSwipeFingerLeft tex=eSwipeFingerLeft3", Run("gui"));
		Run("wait 1.5");
		Assert.True(GameObject.Find("eSwipeFingerLeft"));
		Run("wait 0.6");
		Assert.False(GameObject.Find("eSwipeFingerLeft"));
	}

	[Fact]
	public void DCBarScalesToTheScreenAndHidesAfterItsTime()
	{
		// The screen height is set before loading so the scene scales from it.
		int height = Screen.height = 960;
		World();
		GUITexture bar = Character.m_dcBarTxt;
		// Two showings in a row, each with its own part texture, shown through 2.8 s and hidden by
		// 3.1 s. The inset checks after the loop prove the scale was applied only once. At 960
		// high the 256-wide bar becomes 384 and its y of -32 becomes -48.
		for (int part = 0; part < 2; part++)
		{
			Character.UpdateDCBar(part);
			Assert.Contains($"guitex   DCBar tex=DCBar{part}", Run("wait 2.8", "gui"));
			Run("wait 0.3");
			Assert.False(bar.gameObject.activeSelf);
		}
		// authored for a 640-high screen, scaled once
		Assert.Equal(new Rect(-128, -32, 256, 64).width * height / 640f, bar.pixelInset.width);
		Assert.Equal(-32 * height / 640f, bar.pixelInset.y);
	}

	[Fact]
	public void DCRewardPopupGrowsToItsScreenSizeAndStops()
	{
		// After a second of growth the popup's width lies between 256 and 1.2 times that. Another
		// second leaves it unchanged, so the growth has stopped.
		Screen.height = 320;
		World();
		GUITexture popup = Character.m_dcComplTxt;
		popup.gameObject.SetActive(true);
		Run("wait 1");
		float width = popup.pixelInset.width;
		Assert.InRange(width, 256, 1.2f * 256);
		Run("wait 1");
		Assert.Equal(width, popup.pixelInset.width);
	}

	[Theory]
	[InlineData(60, "green")]
	[InlineData(20, "yellow")]
	[InlineData(5, "red")]
	public void DisplayFPSShowsTheRateColouredByIt(int fps, string colour)
	{
		// Feeds two seconds' worth of frames, each lasting exactly 1/fps, so the shown rate equals
		// fps. 60 shows green, 20 yellow and 5 red.
		for (int i = 0; i < 2 * fps; i++) PlayerLoop.Frame(1f / fps);
		GUIText text = Get<GUIText>("DisplayFPS");
		Assert.Equal($"{fps}.00 FPS", text.text);
		Assert.Equal(colour == "green" ? Color.green : colour == "yellow" ? Color.yellow : Color.red, text.material.color);
		Assert.Contains($"guitext  DisplayFPS \"{fps}.00 FPS\"", Run("gui"));
	}

	[Fact]
	public void GarbageCollectorCollectsEveryThirtyFrames()
	{
		// Counts generation-2 collections before and after 30 frames; at least one must happen in
		// between.
		int collections = System.GC.CollectionCount(2);
		Host.Frames(30);
		Assert.True(System.GC.CollectionCount(2) > collections);
	}

	[Fact]
	public void MenuTitleReplaysAndCharacterPlaysItsClipsAtRandom()
	{
		// Runs the menu until 30 s of game time. It records which character clips ever play and
		// when the title first plays again; titleStart stays 0 until then. The title restarts near
		// 5 s, and only Idle and Look appear.
		Animation title = Get<Animation>("MenuTitle");
		Animation character = GameObject.Find("MenuObjects").GetComponentsInChildren<MenuCharacterAnimator>()[0].GetComponent<Animation>();
		Assert.True(Get<Animation>("MenuWood").IsPlaying("ShakeWoodObjMenu"));
		var played = new System.Collections.Generic.HashSet<string>();
		float titleStart = 0;
		while (Time.time < 30)
		{
			Host.Frames(1);
			foreach (AnimationState s in character) if (character.IsPlaying(s.name)) played.Add(s.name);
			if (title.isPlaying && titleStart == 0) titleStart = Time.time;
		}
		Assert.InRange(titleStart, 5f, 5.1f);	// every 5 seconds
		Assert.Equal(new[] { "Idle", "Look" }, played.OrderBy(n => n));
	}
}
