/*
 * Checks the store end to end: coin purchases of powers, upgrades, boards and kites through menu
 * taps, the not-enough-coins dialog, carousel selections carried into the next MainScene run, and
 * billing results fed in by hand through GoogleIAB.ReportInventory and ReportPurchase. State is
 * read back from PlayerPrefs and AndroidJavaObject.CallLog. Tests that check the log first take
 * its count as a mark and look only at later calls, because the log is shared. Skus supplies the
 * product list that billing answers with, and that list gives in-app items their prices.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The store from the menu: powers (tap 908 at rows 230/330/430/530), the carousel tab (693 135: arrows
/// 148/988 540, buy or select 568 525, kites/boards 568 230), the coins tab (943 135), close 1048 70.
/// </summary>
public class StoreTests : GameTest
{
	/// <summary>
	/// Kept as constants so they can appear in InlineData and be joined into tap sequences.
	/// </summary>
	const string OpenStore = "tap 236 209", BoardsTab = "tap 693 135", Right = "tap 988 540", Left = "tap 148 540", BuyOrSelect = "tap 568 525";

	/// <summary>
	/// An unset key reads as 0, meaning not bought or not selected.
	/// </summary>
	static int Pref(string key) => PlayerPrefs.GetInt(key, 0);

	/// <summary>
	/// The gui dump quotes label text, so a quoted "SELECT" matches that whole label and not part
	/// of "SELECTED".
	/// </summary>
	static string Label(string text) => "\"" + text + "\"";

	/// <summary>
	/// Only calls logged after mark, a CallLog count taken before the action under test.
	/// </summary>
	static IEnumerable<string> CallsSince(int mark) => AndroidJavaObject.CallLog.Skip(mark);

	// What the billing service would list once it answers: the store's twelve products, priced $i.99.
	static List<GoogleSkuInfo> Skus()
	{
		string[] ids = { "coin_pack_1", "coin_pack_2", "coin_pack_3", "coin_pack_4", "coin_pack_5", "coin_pack_6", "double_coins",
			"remove_rewind_delay", "remove_ads", "high_jump_board", "bath_tube_board", "full_speed_kite" };
		int[] coins = { 1000, 2500, 6000, 15000, 40000, 100000 };
		// Price comes from the index, so coin_pack_1 costs $0.99 and high_jump_board, index 9,
		// costs $9.99; only the first six ids get a coin-count title.
		return ids.Select((id, i) => new GoogleSkuInfo { productId = id, title = i < coins.Length ? coins[i] + " Coins" : id, price = "$" + i + ".99" }).ToList();
	}

	[Fact]
	public void CoinsBuyAPowerUpAnUpgradeAndABoardThatIsThenSelectable()
	{
		// Headstart, then (scrolled down) its upgrade, then the second board.
		PlayerPrefs.SetInt("CoinsCount", 300);
		Run(OpenStore, "tap 908 230", "swipe up", "swipe up", "tap 908 230", BoardsTab, Right, "wait 0.3", BuyOrSelect);
		// Traced costs: 15 for the headstart, 200 for its first upgrade and 25 for the second
		// board, so 300 coins leave 60.
		Assert.Equal(300 - 15 - 200 - 25, Pref("CoinsCount"));
		Assert.Equal((1, 1), (Pref("HeadstartCount"), Pref("HeadstartLevel")));
		Assert.Equal((1, 1), (Pref("Board1Unlocked"), Pref("SelectedBoard")));

		// The first board is owned from the start: select it, then the bought one again.
		Run(Left, "wait 0.3", BuyOrSelect);
		Assert.Equal(0, Pref("SelectedBoard"));
		Run(Right, "wait 0.3");
		Assert.Contains(Label("SELECT"), Run("gui"));
		Run(BuyOrSelect);
		Assert.Contains(Label("SELECTED"), Run("gui"));
		Assert.Equal((1, 60), (Pref("SelectedBoard"), Pref("CoinsCount")));
	}

	[Fact]
	public void TheNextRunRidesTheSelectedBoardAndTheUpgradedHeadstart()
	{
		// Setting the prefs directly stands in for an earlier purchase of one headstart at upgrade
		// level 1 and selection of board 1.
		foreach (string key in new[] { "HeadstartCount", "HeadstartLevel", "SelectedBoard" }) PlayerPrefs.SetInt(key, 1);
		PlayerPrefs.SetInt("TipsState", 0);
		SceneManager.LoadNow("MainScene");
		Run("wait 1");
		Assert.Equal("Board1", Host.Find("Player/BoardMesh").GetComponent<SkinnedMeshRenderer>().sharedMesh.name);

		// The HUD offers the bought headstart; at upgrade level 1 it lasts 5 + 3 seconds.
		CharacterScript player = GameObject.Find("Character").GetComponent<CharacterScript>();
		// After 7.5 s the headstart is still running and its count is spent; one more second
		// passes the 8 s end.
		Run("tap 42 320", "wait 7.5");
		Assert.Equal(0, Pref("HeadstartCount"));
		Assert.True(player.m_headStartActive);
		Run("wait 1");
		Assert.False(player.m_headStartActive);
	}

	[Theory]
	[InlineData("HeadstartCount", "tap 908 230")]
	[InlineData("2XLevel", "tap 908 430")]
	[InlineData("Board1Unlocked", BoardsTab, Right, "wait 0.3", BuyOrSelect)]
	public void WithoutEnoughCoinsTheDialogOffersTheCoinsTab(string key, params string[] taps)
	{
		// With 10 coins every item here costs more, so neither coins nor the item change and a
		// dialog opens instead.
		PlayerPrefs.SetInt("CoinsCount", 10);
		Run(OpenStore);
		int mark = AndroidJavaObject.CallLog.Count;
		Run(taps);
		Assert.Equal((10, 0), (Pref("CoinsCount"), Pref(key)));
		Assert.Contains(CallsSince(mark), l => l.Contains("OpenDialog(\"StoreGUI\", \"Not enough coins!\""));

		// Answering Yes switches to the coins tab, recognised by its 1000 COINS label.
		Run("native StoreGUI MessageButtonPressed Yes");
		Assert.Contains(Label("1000 COINS"), Run("gui"));
	}

	/// <summary>
	/// Level 3 pays 1500 to reach 4; at 4 the label reads FULL, and the tap costs nothing, keeps
	/// the level at 4 and opens no dialog.
	/// </summary>
	[Theory]
	[InlineData(3, 1500, "1500")]
	[InlineData(4, 0, "FULL")]
	public void UpgradeCostsItsNextTierUntilFull(int level, int price, string shown)
	{
		PlayerPrefs.SetInt("CoinsCount", 2000);
		PlayerPrefs.SetInt("2XLevel", level);
		Run(OpenStore);
		Assert.Contains(Label(shown), Run("gui"));
		int mark = AndroidJavaObject.CallLog.Count;
		Run("tap 908 430");
		Assert.Equal(System.Math.Min(level + 1, 4), Pref("2XLevel"));
		Assert.Equal(2000 - price, Pref("CoinsCount"));
		Assert.DoesNotContain(CallsSince(mark), l => l.Contains("OpenDialog"));
	}

	[Fact]
	public void SwipeBrowsesKitesAndTheSelectedKiteFliesInTheNextRun()
	{
		PlayerPrefs.SetInt("Kite2Unlocked", 1);
		// The tap at 568 230 switches the carousel to kites; two left swipes reach kite 2, already
		// unlocked, so BuyOrSelect selects it.
		Run(OpenStore, BoardsTab, "tap 568 230", "swipe left", "swipe left", "wait 0.3");
		CharacterSelectorScript selector = GameObject.Find("CharacterSelector").GetComponent<CharacterSelectorScript>();
		Assert.Equal((CharacterSelectorScript.ERoom.eKites, 2), (selector.GetCurrentRoom(), selector.GetCurrentRoomSelection()));
		Run(BuyOrSelect);
		Assert.Equal(2, Pref("SelectedKite"));
		// Swiping back to kite 1 shows a 25 label.
		Run("swipe right", "wait 0.3");
		Assert.Contains(Label("25"), Run("gui"));

		PlayerPrefs.SetInt("TipsState", 0);
		SceneManager.LoadNow("MainScene");
		Run("wait 0.5");
		Assert.Equal("Kite2", GameObject.Find("Kite").GetComponent<MeshFilter>().sharedMesh.name);
	}

	[Fact]
	public void ARoomChosenWhileASlideRunsSlidesOnTheNextArrow()
	{
		Run(OpenStore, BoardsTab);
		CharacterSelectorScript selector = GameObject.Find("CharacterSelector").GetComponent<CharacterSelectorScript>();
		// A faster slide lets each 0.5 s wait finish; the kites tap comes while the first slide
		// runs, and the next arrow must still move kites to selection 1 and leave both rows at
		// their expected offsets, within three decimals.
		selector.m_animSpeed = 5f;
		Run(Right, "tap 568 230", "wait 0.5", Right, "wait 0.5");
		Assert.Equal((CharacterSelectorScript.ERoom.eKites, 1), (selector.GetCurrentRoom(), selector.GetCurrentRoomSelection()));
		Assert.Equal(selector.m_kitePositions[0] - selector.m_posOffsets[1], selector.m_kites[0].localPosition.x, 3);
		Assert.Equal(selector.m_boardPositions[0] - selector.m_posOffsets[2], selector.m_boards[0].localPosition.x, 3);
	}

	[Theory]
	[InlineData("coin_pack_2", "CoinsCount", 2500, null, 0)]
	[InlineData("double_coins", "DoubleCoins", 1, null, 0)]
	[InlineData("remove_ads", "NoAds", 1, null, 0)]
	[InlineData("high_jump_board", "Board9Unlocked", 1, "SelectedBoard", 9)]
	[InlineData("bath_tube_board", "Board11Unlocked", 1, "SelectedBoard", 11)]
	[InlineData("full_speed_kite", "Kite5Unlocked", 1, "SelectedKite", 5)]
	public void PurchaseReportedByBillingIsCredited(string id, string key, int value, string selected, int slot)
	{
		var consumed = new List<string>();
		// The consume event is static, so this handler records every purchase consumed during the
		// test.
		GoogleIABManager.consumePurchaseSucceededEvent += p => consumed.Add(p.productId);
		Run(OpenStore);
		// The inventory goes first so the store knows the products before the purchase arrives;
		// boards and kites are also selected into their slot.
		GoogleIAB.ReportInventory(null, Skus());
		int mark = AndroidJavaObject.CallLog.Count;
		GoogleIAB.ReportPurchase(new GooglePurchase { productId = id });
		Assert.Equal(value, Pref(key));
		if (selected != null) Assert.Equal(slot, Pref(selected));
		// Coin packs are consumed so they can be bought again; the rest stay owned.
		Assert.Equal(id.StartsWith("coin_pack") ? new[] { id } : new string[0], consumed);
		// Only remove_ads makes the LogNoAds bridge call.
		Assert.Equal(id == "remove_ads", CallsSince(mark).Contains("[native] LogNoAds()"));
	}

	[Fact]
	public void RestoreUnlocksOwnedItems()
	{
		Run(OpenStore);
		var owned = new[] { "bath_tube_board", "remove_rewind_delay", "coin_pack_1" }.Select(id => new GooglePurchase { productId = id }).ToList();
		// Owned items restore the board and RemoveRewind, while the owned coin_pack_1 leaves
		// CoinsCount at 0.
		GoogleIAB.ReportInventory(owned, Skus());
		Assert.Equal((1, 1, 0), (Pref("Board11Unlocked"), Pref("RemoveRewind"), Pref("CoinsCount")));
	}

	[Fact]
	public void InAppBoardShowsLoadingUntilPricedAndItsPurchaseEndsUnpaid()
	{
		var failed = new List<string>();
		GoogleIABManager.purchaseFailedEvent += e => failed.Add(e);
		Run(OpenStore, BoardsTab);
		// Nine Right arrows from the first board reach the in-app board; until the inventory
		// arrives it shows LOADING and a tap starts no purchase.
		for (int i = 0; i < 9; i++) Run(Right);
		Run("wait 0.3", BuyOrSelect);
		Assert.Contains(Label("LOADING"), Run("gui"));
		Assert.Empty(failed);

		GoogleIAB.ReportInventory(null, Skus());
		Host.Frames(1);
		// Once priced, a tap ends in one failure naming high_jump_board, and the board stays
		// locked and unselected.
		Assert.Contains(Label("$9.99"), Run("gui"));
		Run(BuyOrSelect);
		Assert.Contains("high_jump_board", Assert.Single(failed));
		Assert.Equal((0, 0), (Pref("Board9Unlocked"), Pref("SelectedBoard")));
	}

	[Fact]
	public void SponsoredVideoGivesCoinsPerVideo()
	{
		// Scrolling the coins tab puts the video at 908 530; two watches give 150 coins each, 300
		// in all, and AwardedVideoCalledFrom ends at 0.
		Run(OpenStore, "tap 943 135", "swipe up");
		int mark = AndroidJavaObject.CallLog.Count;
		Run("tap 908 530", "wait 0.1", "tap 908 530", "wait 0.1");
		Assert.Equal(300, Pref("CoinsCount"));
		Assert.Equal(2, CallsSince(mark).Count(l => l.Contains("You've got 150 coins.")));
		Assert.Equal(0, Pref("AwardedVideoCalledFrom"));
	}
}
