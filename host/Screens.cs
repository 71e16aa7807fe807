using System.Linq;
using UnityEngine;
using Telrolin.External;

/// <summary>
/// The screens and services that the menu and the worlds both hold. The screens author their
/// rects by the centre in a 1136-wide layout with the origin at the screen centre (screen pixel
/// = layout + (568, 320) at 1136 × 640).
/// </summary>
public static class Screens
{
	// The frame that the three screens share: border, background, title and close button.
	static readonly Rect Border = Kit.R(0, 0, 1080, 600), Bg = Kit.R(0, 0, 1136, 640), Title = Kit.R(0, -255, 400, 70), Close = Kit.R(480, -250, 80, 80);

	// The store's scroll views: rows RowStep apart, four in sight.
	const int RowStep = 100;
	static readonly Rect ScrollRect = Kit.R(0, 60, 1000, 400);

	/// <summary>SettingsGUI on "SettingsGUI", disabled until opened: two volume sliders and four toggles, one row each.</summary>
	public static SettingsGUI Settings()
	{
		return Kit.Add<SettingsGUI>(Kit.Obj("SettingsGUI"), s =>
		{
			s.enabled = false;
			s.m_borderRect = Border; s.m_bgRect = Bg; s.m_titleRect = Title; s.m_closeRect = Close;
			s.m_labelTexts = new[] { "MUSIC", "SOUND FX", "TIPS", "CONTROLS", "CAMERA", "FRIENDS LIST" };
			s.m_labelRects = Kit.Column(6, -220, -170, 320, 50, 20);
			s.m_musicSlRect = Kit.R(160, -170, 400, 40);
			s.m_sfxSlRect = Kit.R(160, -100, 400, 40);
			// TipsState, InputMode, CameraMode (shown inverted), FrndsListState; the left caption is state 1's.
			s.m_btnRects = Kit.Column(4, 160, -30, 320, 60, 10);
			s.m_btnTexts = new[] { "ON", "OFF", "SWIPE", "TILT", "CLOSE", "FAR", "ON", "OFF" };
			s.m_btnTxts = Kit.Texs("SettingsGUI.m_btnTxts", 2);
		});
	}

	/// <summary>SocialGUI on "SocialGUI", disabled until opened: share, leaderboard, invite, join and the scores list.</summary>
	public static SocialGUI Social()
	{
		return Kit.Add<SocialGUI>(Kit.Obj("SocialGUI"), s =>
		{
			s.enabled = false;
			s.m_borderRect = Border; s.m_bgRect = Bg; s.m_titleRect = Title; s.m_closeRect = Close;
			s.m_scrollBgRect = Kit.R(-120, 40, 760, 440);
			s.m_usersScRect = Kit.R(-120, 40, 740, 420);
			s.m_usersScViewRect = Kit.R(0, 0, 720, 420);
			s.m_fbJoinRect = Kit.R(-120, 40, 300, 90);
			s.m_playJoinRect = Kit.R(-120, 150, 300, 90);
			s.m_fbBtnRect = Kit.R(400, -100, 180, 80);
			s.m_gcBtnRect = Kit.R(400, 10, 180, 80);
			s.m_inviteRect = Kit.R(400, 120, 180, 80);
			s.m_typeBtnRects = new Rect[0];
		});
	}

	/// <summary>MissionsGUI on "MissionsGUI", disabled until opened: three mission rows (text, action, check box, skip).</summary>
	public static MissionsGUI Missions()
	{
		return Kit.Add<MissionsGUI>(Kit.Obj("MissionsGUI"), m =>
		{
			m.enabled = false;
			m.m_borderRect = Border; m.m_bgRect = Bg; m.m_titleRect = Title; m.m_closeRect = Close;
			m.m_currMultiTitle = "CURRENT MULTIPLIER:";
			m.m_currMultiTitleRect = Kit.R(-330, -170, 260, 50);
			m.m_currMultiValRect = Kit.R(-140, -170, 100, 50);
			m.m_ccBgRect = Kit.R(280, -170, 220, 60);
			m.m_ccLblRect = Kit.R(260, -170, 140, 50);
			m.m_ccAddBtnRect = Kit.R(360, -170, 56, 56);
			// The action button, check box and skip button follow each text rect, 20 apart.
			m.m_missionTxtRects = Kit.Column(3, -190, -60, 560, 90, 20);
			m.m_specBtn = Tex("MissionsGUI.m_specBtn", 160, 60);
			m.m_skipBtn = Tex("MissionsGUI.m_skipBtn", 120, 60);
			m.m_checkBoxTxts = Kit.Texs("MissionsGUI.m_checkBoxTxts", 2);
		});
	}

	/// <summary>
	/// StoreGUI on "StoreGUI" (disabled until opened) and its carousel: "StoreRoom" holds the rooms
	/// "Characters", "Kites" and "Boards" (one item for each of the store's prices) and the
	/// selector, which is inactive until shown.
	/// </summary>
	public static StoreGUI Store(out GameObject selector)
	{
		StoreGUI store = Kit.Add<StoreGUI>(Kit.Obj("StoreGUI"), s =>
		{
			s.enabled = false;
			s.m_borderRect = Border; s.m_bgRect = Bg; s.m_titleRect = Title; s.m_closeRect = Close;
			s.m_scrollBgRect = Kit.R(0, 60, 1020, 420);
			s.m_scrollBgs = Kit.Texs("StoreGUI.m_scrollBgs", 2);
			// Tabs: powers, characters, boards and kites, coins; two textures each (the active one second).
			s.m_btnRects = Kit.Row(4, -375, -185, 230, 60, 20);
			s.m_btnTxts = Kit.Texs("StoreGUI.m_btnTxts", 8);
			s.m_ccBgRect = Kit.R(-400, -255, 240, 60);
			s.m_ccLblRect = Kit.R(-420, -255, 150, 50);
			s.m_ccAddBtnRect = Kit.R(-310, -255, 56, 56);
			s.m_coinBtn = Tex("StoreGUI.m_coinBtn", 200, 70);
			s.m_cashBtn = Tex("StoreGUI.m_cashBtn", 200, 70);
			s.m_arrowTxts = Texs("StoreGUI.m_arrowTxts", 2, 80, 80);
			s.m_kiteBoardTxts = Texs("StoreGUI.m_kiteBoardTxts", 2, 200, 60);
			s.m_abilityRect = Kit.R(0, 100, 600, 50);

			// Powers tab, in m_powerPrefNames' order: two counted power-ups, five tiered upgrades, three in-app items.
			s.m_powersScRect = s.m_coinsScRect = ScrollRect;
			s.m_powerIconStartRect = Kit.R(70, RowStep / 2, 80, 80);
			s.m_itemsVertOffset = RowStep;
			s.m_powerTitles = new[] { "HEADSTART", "REWIND", "2X UPGRADE", "MAGNET UPGRADE", "WIND UPGRADE", "HELMET UPGRADE",
				"HEADSTART UPGRADE", "DOUBLE COINS", "REMOVE REWIND DELAY", "REMOVE ADS" };
			s.m_powerPrices = new[] { 15, 20 };
			s.m_powersScViewRect = Kit.R(0, 0, 980, s.m_powerTitles.Length * RowStep);
			s.m_powerIcons = Kit.Texs("StoreGUI.m_powerIcons", s.m_powerTitles.Length);
			s.m_powerSeps = Texs("StoreGUI.m_powerSeps", s.m_powerTitles.Length - 1, 980, 4);
			s.m_powerOwnBg = Tex("StoreGUI.m_powerOwnBg", 160, 40);
			s.m_powerProgrBgs = Texs("StoreGUI.m_powerProgrBgs", s.m_progressPrices.Length, 250, 30);

			// Coins tab: six packs, then the sponsored video row.
			s.m_coinPrices = new[] { "1000 COINS", "2500 COINS", "6000 COINS", "15000 COINS", "40000 COINS", "100000 COINS", "FREE COINS" };
			s.m_coinsScViewRect = Kit.R(0, 0, 980, s.m_coinPrices.Length * RowStep);
			s.m_coinIcons = Kit.Texs("StoreGUI.m_coinIcons", s.m_coinPrices.Length);
			s.m_coinSeps = Texs("StoreGUI.m_coinSeps", s.m_coinPrices.Length - 1, 980, 4);

			// The first character, kite and board are owned from the start; one ability line per item.
			s.m_characterPrices[0] = s.m_kitePrices[0] = s.m_boardPrices[0] = 0;
			s.m_kiteAbilities = s.m_kiteAbilities.Concat(Enumerable.Repeat(string.Empty, s.m_kitePrices.Length - 1)).ToArray();
			s.m_boardAbilities = s.m_boardAbilities.Concat(Enumerable.Repeat(string.Empty, s.m_boardPrices.Length - 1)).ToArray();
		});

		// The rooms stand at the selector's heights; items are 2 apart along x.
		Transform room = Kit.Obj("StoreRoom").transform;
		GameObject sel = Kit.Obj("CharacterSelector", room);
		Kit.Add<CharacterSelectorScript>(sel, c =>
		{
			c.m_characters = Items(room, "Characters", 0, store.m_characterPrices.Length, out c.m_charPositions);
			c.m_kites = Items(room, "Kites", 3, store.m_kitePrices.Length, out c.m_kitePositions);
			c.m_boards = Items(room, "Boards", 6, store.m_boardPrices.Length, out c.m_boardPositions);
			c.m_posOffsets = new[] { 2f, 2f, 2f };
			c.m_camPositions = new[] { 1f, 4f, 7f };
			c.m_animSpeed = 20f;
		});
		sel.SetActive(false);
		store.m_currCharSelector = sel.GetComponent<CharacterSelectorScript>();
		selector = sel;
		return store;
	}

	/// <summary>
	/// StatsManager, and the services: SocialController, AdsController, GameServiceController and
	/// NativeEventsController start on loader objects, keep themselves and take their names, and
	/// remove a later scene's copies; InAppManager keeps its first instance.
	/// </summary>
	public static StatsManager Services()
	{
		Kit.Add<SocialController>(Kit.Obj("SocialControllerLoader"));
		Kit.Add<AdsController>(Kit.Obj("AdsControllerLoader"));
		Kit.Add<GameServiceController>(Kit.Obj("GameServiceControllerLoader"), g =>
			g.IosLeaderboardId = g.GoogleLeaderboardId = g.AmazonLeaderBoardId = GPSConstants.leaderboard_kite_surfer_scores);
		Kit.Add<NativeEventsController>(Kit.Obj("NativeEventsControllerLoader"));
		Kit.Add<InAppManager>(Kit.Obj("InAppManager"));
		return Kit.Add<StatsManager>(Kit.Obj("StatsManager"));
	}

	/// <summary>A room of count items at height y, 2 apart along x, and their base positions.</summary>
	static Transform[] Items(Transform room, string name, float y, int count, out float[] positions)
	{
		Transform parent = Kit.Obj(name, room, new Vector3(0, y, 0)).transform;
		var items = new Transform[count];
		positions = new float[count];
		for (int i = 0; i < count; i++)
		{
			positions[i] = 2f * i;
			items[i] = Kit.Obj(name.TrimEnd('s') + i, parent, new Vector3(positions[i], 0, 0)).transform;
		}
		return items;
	}

	static Texture2D Tex(string name, int width, int height) => new Texture2D(width, height) { name = name };

	static Texture2D[] Texs(string name, int count, int width, int height)
	{
		Texture2D[] r = Kit.Texs(name, count);
		foreach (Texture2D t in r) { t.width = width; t.height = height; }
		return r;
	}
}
