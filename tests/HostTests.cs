/*
 * Drives the menu through taps at the positions MenuScene.Buttons lists. It checks that each menu
 * object opens its screen, and that closing the screen brings the menu camera back and lets the
 * menu take taps again. It then follows the path from choosing the main world, through the loading
 * screen, to a scoring run. It also covers a tap that lands where a newly opened screen has
 * sliders, and a native message whose argument cannot be converted: the host must log it and keep
 * running.
 */
using UnityEngine;
using Xunit;

/// <summary>The start: the menu's objects open their screens, the main world's run starts, and the engine stand-in's taps and messages.</summary>
public class HostTests : GameTest
{
	/// <summary>
	/// Looks up the menu button with this tag and returns its tap position.
	/// </summary>
	static (float x, float y) Button(string tag) => System.Array.Find(MenuScene.Buttons, b => b.tag == tag) is var b ? (b.x, b.y) : default;

	static void TapMenu(string tag)
	{
		var (x, y) = Button(tag);
		Run($"tap {x} {y}");
	}

	static bool Enabled<T>(string name) where T : Behaviour => GameObject.Find(name).GetComponent<T>().enabled;

	[Theory]
	[InlineData("MenuSettings", "SettingsGUI", "tap 1048 70")]
	[InlineData("MenuStore", "StoreGUI", "tap 1048 70")]
	[InlineData("MenuMissions", "MissionsGUI", "tap 1048 70")]
	[InlineData("MenuSocial", "SocialGUI", "tap 1048 70")]
	[InlineData("MenuSettings", "SettingsGUI", "key escape")]
	[InlineData("MenuSocial", "SocialGUI", "key escape")]
	public void MenuObjectOpensItsScreenAndCloseReturnsToMenu(string tag, string screen, string close)
	{
		// Keeps the menu camera so it can be checked after the screen switches it off.
		Camera menuCamera = Camera.main;
		TapMenu(tag);
		Assert.True(GameObject.Find(screen).GetComponent<MonoBehaviour>().enabled);
		Assert.False(menuCamera.enabled);

		// The close button sits at the same top-right spot on every screen, and escape also
		// closes. The short wait lets the return finish.
		Run(close, "wait 0.1");
		Assert.False(GameObject.Find(screen).GetComponent<MonoBehaviour>().enabled);
		Assert.True(menuCamera.enabled);
		// the menu takes taps again
		TapMenu("MenuPlay");
		Assert.True(Enabled<WorldSelector>("WorldSelectorUI"));
	}

	[Fact]
	public void WorldSelectorBackButtonReturnsToMenu()
	{
		TapMenu("MenuPlay");
		// The world selector's back button; afterwards the menu must still open settings.
		Run("tap 568 550");
		Assert.False(Enabled<WorldSelector>("WorldSelectorUI"));
		TapMenu("MenuSettings");
		Assert.True(Enabled<SettingsGUI>("SettingsGUI"));
	}

	[Fact]
	public void ChoosingMainWorldShowsLoadingThenTheRunScores()
	{
		// tips off, so the run is not the tutorial
		TapMenu("MenuSettings");
		// The first tap toggles tips in settings and the second closes the screen. With tips at 0
		// the run starts without the tutorial.
		Run("tap 728 290", "tap 1048 70");
		Assert.Equal(0, PlayerPrefs.GetInt("TipsState", 1));

		TapMenu("MenuPlay");
		// Taps the main world in the selector directly and steps one frame, so the loading screen
		// and its mission texts can be read before the scene loads.
		Input.Tap(298, 320);
		Host.Frames(1);
		Assert.True(GameObject.Find("LoadingScreen").activeSelf);
		Assert.Contains("texture  x=0 y=0 w=1136 h=640 tex=DrawLoadingScript.m_loadingTexture", Host.Screenshot());
		Assert.Equal(PlayerPrefs.GetString("CurrentMission1"), GameObject.Find("MissionText1").GetComponent<GUIText>().text);

		// Settle lets the load finish. The score must rise between 2 s and 5 s, and the gui dump
		// shows it in quotes.
		Host.Settle();
		Assert.Equal("MainScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		IngameHUD hud = GameObject.Find("IngameHUD").GetComponent<IngameHUD>();
		Run("wait 2");
		int early = hud.m_currScore;
		Run("wait 3");
		Assert.True(hud.m_currScore > early, $"score {hud.m_currScore} after {early}");
		Assert.Contains("\"" + hud.m_currScore + "\"", Run("gui"));
	}

	[Fact]
	public void TapThatOpensSettingsLeavesTheSlidersAndASliderFollowsItsOwnTap()
	{
		// In the main scene, the top-left tap opens settings. The next tap lands where a slider
		// sits and must leave both volumes unset. A later tap on the slider itself sets the SFX
		// volume to about 0.93.
		PlayerPrefs.SetInt("TipsState", 0);
		PlayerPrefs.SetInt("CurrentMissionsIndex", 2);
		UnityEngine.SceneManagement.SceneManager.LoadNow("MainScene");
		Run("wait 1", "tap 42 42", "tap 770 230");
		Assert.True(Enabled<SettingsGUI>("SettingsGUI"));
		Assert.Equal((-1f, -1f), (PlayerPrefs.GetFloat("SfxVolume", -1), PlayerPrefs.GetFloat("MusicVolume", -1)));

		Run("tap 900 220");
		Assert.Equal(0.93f, PlayerPrefs.GetFloat("SfxVolume", -1), 2);
	}

	[Fact]
	public void NativeMessageWithAnUnfittingArgumentIsLoggedAndTheHostGoesOn()
	{
		// A non-numeric argument to purchaseSucceededEvent must appear in the returned output as a
		// failed call. The menu keeps running and no coins are granted.
		string output = SocialTests.Output("native StoreGUI purchaseSucceededEvent x");
		Assert.Contains("Error: Failed to call function purchaseSucceededEvent of class StoreGUI", output);
		Assert.StartsWith("scene MenuScene", Run("gui"));
		Assert.Equal(0, PlayerPrefs.GetInt("CoinsCount", 0));
	}
}
