using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Tip = TutorialTriggerScript.ETutorialType;

/// <summary>
/// The worlds: MainScene, FrozenScene and SunsetScene. The player rides MovementParent (FollowCurve)
/// along the roads of the islands that IslandsManager lays ahead, with the camera behind, the HUD,
/// and the pause, game-over, store, settings and missions screens.
/// </summary>
public static class WorldScene
{
	public static readonly string[] Worlds = { "MainScene", "FrozenScene", "SunsetScene" };

	const float c_islandLength = 300f, c_lane = 5.6f;
	const int c_characters = 4, c_kites = 10, c_boards = 12, c_dcParts = 5;
	static readonly Vector3 s_centre = new Vector3(0.5f, 0.5f, 0);
	static readonly string[] s_bonusBars = { "2X", "Magnet", "Fly", "Helmet", "Headstart" };
	static readonly string[] s_powerUps = { "2X", "Magnet", "Wind", "Helmet", "Rewind" };
	static readonly string[] s_stunts = { "StoneHole", "BridgeHole", "OverBoat", "OverBridge" };
	// What the islands' spots and kite triggers refer to, made anew with each world.
	static GameObject[] s_bonusItems;
	static GameObject s_dcPart;
	static Transform s_kitePos;

	// The hints of the five tutorial islands, the last one ending the tutorial.
	static readonly Tip[][] s_tips =
	{
		new[] { Tip.eSwipeFingerLeft, Tip.eSwipeFingerRight }, new[] { Tip.eSwipeFingerUp, Tip.eSwipeFingerDown },
		new[] { Tip.eSwipeLRAvoid, Tip.eSwipeLRTurn }, new[] { Tip.eSwipeUp, Tip.eSwipeDown, Tip.eRewindHint }, new[] { Tip.eTutorialFinished },
	};

	public static void Build(string world)
	{
		Kit.Obj("SunLight").AddComponent<Light>();
		Kit.Add<PlatformsSwitcher>(Kit.Obj("PlatformsSwitcher"));
		StatsManager stats = Screens.Services();
		Screens.Settings();
		Screens.Missions();
		Screens.Store(out GameObject selector);

		// The mover and what rides it: the character in its lane, the kite above, the camera behind
		// (made after the character, whose Awake hands it the head), the water below.
		GameObject mover = Kit.Obj("MovementParent", null, new Vector3(0, 0, 250));
		Transform rotator = Kit.Obj("RotatorParent", mover.transform).transform;
		GameObject character = Kit.Obj("Character", rotator, "Character");
		CharacterScript cs = Kit.Add<CharacterScript>(character);
		character.AddComponent<Rigidbody>();
		Kit.Box(character, new Vector3(2, 4, 2));
		Kit.Box(Kit.Obj("CharacterTrigger", character.transform, "CharacterTrigger"), new Vector3(2, 4, 2));
		Transform cameraTarget = Kit.Obj("CameraTarget", character.transform, new Vector3(0, 7, 0)).transform;
		GameObject fountain = Kit.Obj("WaterFountain", character.transform);
		fountain.AddComponent<ParticleSystem>();
		fountain.AddComponent<MeshRenderer>();
		GameObject helmet = Kit.Obj("Helmet", character.transform, new Vector3(0, 5, 0));
		helmet.AddComponent<MeshRenderer>().enabled = false;
		Kit.Obj("HelmetBurst", helmet.transform).AddComponent<ParticleEmitter>();
		Kit.Obj("MagnetPos", character.transform, new Vector3(0, 2, 0));
		Transform sounds = Kit.Obj("Sounds", character.transform).transform;
		string[] fx = Enum.GetNames(typeof(CharacterScript.EFXSounds));
		cs.m_fxSounds = fx.Select(n => new AudioClip { name = n }).ToArray();
		cs.m_fxSources = fx.Select(n => Kit.Obj(n, sounds).AddComponent<AudioSource>()).ToArray();
		foreach (AudioSource s in cs.m_fxSources) s.loop = s.name.EndsWith("Loop");

		GameObject kiteParent = Kit.Obj("KiteParent", rotator);
		Kit.Add<FollowPoint>(kiteParent);
		GameObject kiteAnimator = Kit.Obj("KiteAnimator", kiteParent.transform);
		s_kitePos = kiteAnimator.transform;
		Kit.Anim(kiteAnimator, "KiteTurnLeft", "KiteTurnRight").AddClip("KiteShake", 1f, WrapMode.Loop);
		GameObject kite = Kit.Obj("Kite", kiteAnimator.transform, new Vector3(0, 12, 8), "Kite");
		kite.AddComponent<MeshFilter>();
		kite.AddComponent<MeshRenderer>();
		kite.AddComponent<Rigidbody>().isKinematic = true;
		Kit.Box(kite, new Vector3(6, 4, 1), true);
		Kit.Anim(kite, "KiteRotateLeft", "KiteRotateRight");
		cs.m_kiteObject = kite;
		cs.m_ropeConnectors = new[] { Kit.Obj("TubeRenderer_JointParentLeft", kite.transform), Kit.Obj("TubeRenderer_JointParentRight", kite.transform) };

		GameObject cam = Kit.Obj("Main Camera", rotator, new Vector3(0, 7.077256f, -9.15025f), "MainCamera");
		Camera camera = cam.AddComponent<Camera>();
		cam.AddComponent<AudioSource>().loop = true;
		Kit.Add<SoundsManager>(cam, s => s.m_audioSources = new AudioSource[0]);
		Kit.Add<FollowCharacter>(cam, f => { f.m_charScript = cs; f.m_cameraTarget = cameraTarget; f.m_heightLimit = 5; f.m_cameraMoveScale = 0.5f; f.m_camRotAngle = 3; });
		Kit.Add<MotionBlur>(cam, b => b.enabled = false);
		Kit.Add<GlassDistortionEffect>(cam, g => { g.enabled = false; g.m_normalMaps = Kit.Texs("GlassNormal", 10); g.m_distortion = 10; });

		GameObject water = Kit.Obj("Water", mover.transform);
		water.AddComponent<MeshRenderer>();
		Kit.Box(water, new Vector3(2000, 1, 2000));
		Kit.Add<WaterPhysics>(water);
		GameObject drop = Kit.Obj("WaterDropTrigger", mover.transform);
		Kit.Box(drop, new Vector3(2000, 1, 2000), true);
		Kit.Add<WaterDropTriggerScript>(drop, w => { w.m_charScript = cs; w.m_waterDropParticle = Kit.Obj("WaterDrop", mover.transform).AddComponent<ParticleSystem>(); });
		drop.SetActive(false);
		GameObject blink = Kit.Obj("CoinBlink");
		blink.AddComponent<MeshRenderer>().enabled = false;
		// The sky rides above the mover, its clouds scrolling; the coins' material flips its frames.
		GameObject clouds = Kit.Obj("Clouds");
		clouds.AddComponent<MeshRenderer>();
		Kit.Add<CloudAnimatorScript>(clouds, c => c.m_speed = 0.05f);
		Kit.Add<ApplyTransform>(clouds, a => { a.m_targetObject = mover.transform; a.m_localOffset = new Vector3(0, 150, 0); a.m_useLocalTransform = true; });
		Material coinMaterial = new Material(Shader.Find("Diffuse")) { name = "Coin" };
		Kit.Add<CoinAnimatorScript>(Kit.Obj("CoinAnimator"), c => { c.m_targetMaterial = coinMaterial; c.m_targetTextures = Kit.Texs("Coin", 8); });

		// The HUD's GUITextures: bonus bars (hidden until a bonus runs), the legacy labels that
		// CharacterScript only scales (IngameHUD draws the score), the daily challenge, the countdown.
		Transform gui = Kit.Obj("HudTextures").transform;
		GameObject[] bars = new GameObject[s_bonusBars.Length];
		for (int i = 0; i < bars.Length; i++)
		{
			GameObject frame = GuiTex("BonusBar" + s_bonusBars[i], gui, new Rect(-80, -20, 160, 40), s_centre).gameObject;
			bars[i] = GuiTex("Bar" + s_bonusBars[i], frame.transform, new Rect(-74, -14, 148, 28), Vector3.zero).gameObject;
			frame.SetActive(false);
		}
		Transform labels = Kit.Obj("HudLabels", gui).transform;
		GameObject Label(string name)
		{
			Transform bg = GuiTex(name + "Bg", labels, new Rect(-60, -20, 120, 40), s_centre).transform;
			GameObject label = Kit.Obj(name, bg);
			label.AddComponent<GUIText>().fontSize = 24;
			return label;
		}
		cs.m_pointsLabel = Label("Points");
		cs.m_multiLabel = Label("Multi");
		cs.m_coinLabel = Label("Coins");
		GuiTex("CoinIcon", cs.m_coinLabel.transform.parent, new Rect(-100, -20, 40, 40), Vector3.zero);
		labels.gameObject.SetActive(false);

		cs.m_dcBarTxt = GuiTex("DCBar", gui, new Rect(-128, -32, 256, 64), new Vector3(0.5f, 0.8f));
		Kit.Add<DCBarScript>(cs.m_dcBarTxt.gameObject, d => d.m_destroyTime = 3);
		cs.m_dcBarTxt.gameObject.SetActive(false);
		cs.m_dcComplTxt = GuiTex("DCCompletion", gui, new Rect(-16, -16, 32, 32), s_centre);
		GuiTex("DCReward", cs.m_dcComplTxt.transform, new Rect(-8, -8, 16, 16), Vector3.zero);
		Kit.Add<DCCompletionScript>(cs.m_dcComplTxt.gameObject, d => d.m_dcComplTextures = Kit.Texs("DCReward", 12));
		cs.m_dcComplTxt.gameObject.SetActive(false);
		GUITexture timer = GuiTex("PauseTimer", gui, new Rect(-64, -64, 128, 128), s_centre);
		Kit.Add<PauseTimerScript>(timer.gameObject, p => { p.m_charScript = cs; p.m_audioSource = timer.gameObject.AddComponent<AudioSource>(); p.m_timerTextures = Kit.Texs("Timer", 3); });
		timer.gameObject.SetActive(false);

		// The tutorial's hints, one child for each TutorialTriggerScript.ETutorialType in its order.
		Transform hints = Kit.Obj("TutorialAnimators").transform;
		foreach (string tip in Enum.GetNames(typeof(Tip)))
		{
			GUITexture hint = GuiTex(tip, hints, new Rect(-200, -100, 400, 200), s_centre);
			Kit.Add<GuiAnimatorScript>(hint.gameObject, a => a.m_texturesToAnimate = Kit.Texs(tip, 4));
			hint.gameObject.SetActive(false);
		}

		// The screens: rects by their centre, in a 1136 x 640 layout with the origin at the screen's centre.
		InputManager input = Kit.Add<InputManager>(Kit.Obj("InputManager"), m =>
		{
			m.m_character = character;
			m.m_mainCamera = camera;
			m.m_characterSelector = selector;
			m.m_waterEffect = water;
			m.m_pauseTimerTxt = timer.gameObject;
		});
		Kit.Add<IngameHUD>(Kit.Obj("IngameHUD"), h =>
		{
			h.m_borderOffset = 10;
			h.m_rewindTxts = Texs("Rewind", "RewindSpent");
			h.m_skipBtnRect = Kit.R(0, 120, 240, 90);
			h.m_rewindHintRect = Kit.R(0, -40, 500, 120);
			h.m_watchHintRect = Kit.R(0, -180, 400, 80);
		});
		Kit.Add<PauseGUI>(Kit.Obj("PauseGUI"), p =>
		{
			p.enabled = false;
			p.m_borderRect = Kit.R(0, 0, 1000, 600);
			p.m_bgRect = Kit.R(0, 0, 960, 560);
			p.m_titleRect = Kit.R(0, -240, 400, 60);
			p.m_currMultiTitle = "MULTIPLIER";
			p.m_currMultiTitleRect = Kit.R(-200, -170, 300, 50);
			p.m_currMultiValRect = Kit.R(20, -170, 100, 50);
			p.m_ccBgRect = Kit.R(300, -170, 200, 50);
			p.m_ccLblRect = Kit.R(290, -170, 150, 40);
			p.m_ccAddBtnRect = Kit.R(440, -170, 50, 50);
			p.m_missionTxtRects = Kit.Column(3, -100, -90, 500, 60, 20);
			p.m_checkBoxTxts = Texs("Unchecked", "Checked");
			p.m_pauseBtnRects = Kit.Row(5, -360, 200, 150, 80, 30);
			p.m_pauseBtnTxts = Texs("PauseMenu", "PauseSettings", "PauseStore", "PauseRestart", "PauseResume");
		});
		Kit.Add<GameoverGUI>(Kit.Obj("GameoverGUI"), g =>
		{
			g.enabled = false;
			g.m_borderRect = Kit.R(0, 0, 1000, 600);
			g.m_bgRect = Kit.R(0, 0, 960, 560);
			g.m_scrollBgRect = Kit.R(0, -40, 760, 320);
			g.m_usersScRect = Kit.R(0, -40, 740, 300);
			g.m_usersScViewRect = Kit.R(0, 0, 720, 0);
			g.m_fbJoinRect = Kit.R(0, -40, 300, 80);
			g.m_fbBtnRect = Kit.R(-440, -230, 80, 80);
			g.m_gcBtnRect = Kit.R(440, -230, 80, 80);
			g.m_typeBtnRects = new Rect[0];
			g.m_pauseBtnRects = Kit.Row(3, -330, 200, 200, 80, 20);
			g.m_pauseBtnTxts = Texs("GameoverMenu", "GameoverStore", "GameoverRestart");
			g.m_missionsBtnRect = Kit.R(330, 200, 200, 80);
		});

		// The course: IslandsManager (two levels below the mover) lays the islands under "Islands"
		// and moves the two sea sides along; FollowCurve rides their roads.
		GameObject islands = Kit.Obj("Islands");
		GameObject[] seas = { Kit.Obj("Sea1"), Kit.Obj("Sea2") };
		IslandsManager manager = Kit.Add<IslandsManager>(Kit.Obj("IslandsManager", rotator), m =>
		{
			m.m_parentObj = islands;
			m.m_charScript = cs;
			m.m_seaSides = seas;
			m.m_coinPrefab = Kit.Prefab("Coin", c => { Bonus(c, "Coin"); c.GetComponent<Renderer>().sharedMaterial = coinMaterial; Kit.Add<CoinsTransporter>(c); });
			s_bonusItems = s_powerUps.Select(p => Kit.Prefab(p + "Bonus", b => Bonus(b, p))).ToArray();
			s_dcPart = Kit.Prefab("DCPart", d => Bonus(d, "DCPart"));
			m.m_prefabs = new List<GameObject>();
			m.m_frozenMaterials = new Material[0];
			m.m_tutorialObs = s_tips.Select((tips, i) => Island("Tutorial" + i, island => Tips(island, tips))).ToArray();
			m.m_tutorialCount = s_tips.Length;
			m.m_level1Obs = Level(1);
			m.m_level2Obs = Level(2).Append(Island("Level2_90", island => Junction(island, island.transform))).ToArray();
			m.m_level3Obs = Level(3);
			m.m_level4Obs = Level(4);
			m.m_level5Obs = Level(5);
			m.m_level1Count = 2;
			m.m_level2Count = 3;
			m.m_level3Count = 3;
			m.m_level4Count = 3;
			m.m_level5Count = int.MaxValue;
		});
		FollowCurve follow = Kit.Add<FollowCurve>(mover, f =>
		{
			f.m_obstaclesParent = islands;
			f.m_islandMgr = manager;
			f.m_rotatorParent = rotator;
			f.m_seaSides = seas.Select(s => s.transform).ToArray();
			f.m_minSpeed = 35;
			f.m_maxSpeed = 55;
			f.m_lerpTime = 120;
		});

		stats.m_charScript = cs;
		cs.m_curveFollower = follow;
		cs.m_statsManager = stats;
		cs.m_inpManager = input;
		cs.m_waterObject = water;
		cs.m_wateDropTrigger = drop;
		cs.m_coinBlink = blink;
		cs.m_inAirObj = Kit.Obj("InAirPos", rotator).transform;
		cs.m_coinsPosObj = Kit.Add<FollowXAxis>(Kit.Obj("CoinsPos", rotator), f => f.m_targetObj = character.transform).transform;
		cs.m_swipeLerpTime = 10;
		cs.m_charBones = new Rigidbody[13];
		cs.m_charBiped = new Transform[Prefabs.BipedCount];
		cs.m_playerPrefStrs = Prefabs.Players;
		cs.m_jumpAnimations = Prefabs.Jumps;
		cs.m_jumpAnimSpeeds = Prefabs.Jumps.Select(j => 1f).ToArray();
		cs.m_charMeshes = Enumerable.Range(0, c_characters).Select(i => new Mesh { name = "Character" + i }).ToArray();
		cs.m_charSkinStrs = Names("Skin", c_characters);
		cs.m_kitesMeshes = Enumerable.Range(0, c_kites).Select(i => Kit.Prefab("Kite" + i, k => k.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = k.name })).ToArray();
		cs.m_kiteMaterialStrs = Names("Kite", c_kites);
		cs.m_boardMeshes = Enumerable.Range(0, c_boards).Select(i => Kit.Prefab("Board" + i, b => b.AddComponent<SkinnedMeshRenderer>().sharedMesh = new Mesh { name = b.name }).GetComponent<SkinnedMeshRenderer>()).ToArray();
		cs.m_boardTextureStrs = Names("Board", c_boards);
		cs.m_bonusHud = bars;
		cs.m_singlePos = BarRow(1)[0];
		cs.m_doublePos = BarRow(2);
		cs.m_triplePos = BarRow(3);
		cs.m_quadPos = BarRow(4);
		cs.m_dcBarTextures = Kit.Texs("DCBar", c_dcParts);
	}

	static Texture2D[] Texs(params string[] names) => names.Select(Kit.Tex).ToArray();

	static string[] Names(string prefix, int count) => Enumerable.Range(0, count).Select(i => prefix + i).ToArray();

	// The bonus bars' viewport positions when count of them show, in a row along the top.
	static Vector2[] BarRow(int count) => Enumerable.Range(0, count).Select(i => new Vector2(0.5f + (i - (count - 1) / 2f) * 0.2f, 0.9f)).ToArray();

	// A GUITexture at a viewport position, its inset in pixels of a 640-high screen.
	static GUITexture GuiTex(string name, Transform parent, Rect inset, Vector3 position)
	{
		GUITexture t = Kit.Obj(name, parent, position).AddComponent<GUITexture>();
		t.texture = Kit.Tex(name);
		t.pixelInset = inset;
		return t;
	}

	static float Lane(int i) => (i % 3 - 1) * c_lane;

	// An island: its road (RoadCurve: three waypoints, each with its Left and Right control points)
	// runs straight ahead to NextPosition, where the next island starts; Obstacles and
	// BonucesParent (coin spots) hold what is on it.
	static GameObject Island(string name, Action<GameObject> fill) => Kit.Prefab(name, island =>
	{
		GameObject road = Kit.Obj("RoadCurve", island.transform);
		Kit.Add<BezierCurveManager>(road);
		for (int i = 0; i < 3; i++)
		{
			GameObject waypoint = Kit.Obj("Waypoint" + i, road.transform, new Vector3(0, 0, i * c_islandLength / 2));
			Kit.Add<BezierWaypoint>(waypoint);
			foreach (BezierControlPointSide side in new[] { BezierControlPointSide.Left, BezierControlPointSide.Right })
				Kit.Add<BezierControlPoint>(Kit.Obj(side.ToString(), waypoint.transform, new Vector3(0, 0, side == BezierControlPointSide.Left ? -50 : 50)), p => p.m_side = side);
		}
		Kit.Obj("NextPosition", island.transform, new Vector3(0, 0, c_islandLength));
		GameObject plane = Kit.Obj("Road", island.transform);
		plane.AddComponent<MeshFilter>().sharedMesh = RoadMesh();
		plane.AddComponent<MeshRenderer>();
		Kit.Add<RoadPlaneBender>(plane, b => b.m_isDirty = true);
		Kit.Obj("Obstacles", island.transform);
		Kit.Obj("BonucesParent", island.transform);
		// The island fades in as it is laid; its plants (off on weak devices) and a boat stand aside.
		GameObject ground = Kit.Obj("IslandMesh", island.transform);
		ground.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse")) { name = "Island", color = new Color(0.9f, 0.8f, 0.6f) };
		Kit.Add<AppearObject>(ground);
		Kit.Add<PlantsScript>(Kit.Obj("Plants", island.transform, new Vector3(30, 0, 100)));
		GameObject boat = Kit.Obj("Boat", island.transform, new Vector3(-30, 0, 200));
		Kit.Box(boat, new Vector3(4, 2, 8));
		Kit.Add<BoatStatsScript>(boat);
		fill(island);
	});

	// A level's islands: a rock and a palm to dodge, a row of five coins and a power-up ("MagnetBonus"), each in a lane.
	static GameObject[] Level(int level) => Enumerable.Range(0, 3).Select(j => Island("Level" + level + "_" + j, island =>
	{
		Transform obstacles = island.transform.Find("Obstacles");
		Obstacle(obstacles, "Rock", "MedObstacle", Lane(j), 120);
		Obstacle(obstacles, "Palm", "ShortObstacle", Lane(j + 1), 220);
		Transform row = Kit.Obj("CoinRow", island.transform.Find("BonucesParent"), new Vector3(Lane(j + 2), 1, 40)).transform;
		for (int k = 0; k < 5; k++) Kit.Obj("Spot" + k, row, new Vector3(0, 0, k * 8));
		string powerUp = s_powerUps[(level + j) % s_powerUps.Length];
		if (level == 1)
		{
			// The opening islands are built whole, so their own scripts run: their obstacles show one
			// every half second (the palm grove last), fading with the distance from the camera.
			Kit.Add<ApplyFade>(island);
			Kit.Add<ShowObstaclesScript>(island);
			GameObject grove = Kit.Obj("PalmGrove", obstacles, new Vector3(-20, 0, 260));
			for (int k = 0; k < 2; k++)
			{
				GameObject tree = Kit.Obj("Tree" + k, grove.transform, new Vector3(0, 0, k * 10));
				tree.AddComponent<MeshRenderer>();
				Kit.Anim(tree).AddClip("ShakeWoodObj", 1f, WrapMode.Loop);
				Kit.Add<ShakeWoodObj>(tree);
			}
			grove.SetActive(false);
		}
		Bonus(Kit.Obj(powerUp + "Bonus", Kit.Obj("PowerUp", island.transform, new Vector3(Lane(j), 1, 170)).transform), powerUp);
		// BonusManager's spots, one in each lane; what the tricks and the kite pass.
		Transform spots = Kit.Add<BonusManager>(Kit.Obj("BonusManager", island.transform, new Vector3(0, 1, 260)), b => b.m_randomMax = 1).transform;
		for (int k = 0; k < 3; k++)
			Kit.Add<BonusSpot>(Kit.Obj("BonusSpot" + k, spots, new Vector3(Lane(k), 0, 0)), b => { b.m_bonusPrefabs = s_bonusItems; b.m_dcPartPrefab = s_dcPart; });
		Tricks(island.transform, Lane(j), s_stunts[(level + j) % s_stunts.Length]);
	})).ToArray();

	// A road plane of two vertex rows, from its far end (first) to its near end, centred on the island's start.
	static Mesh RoadMesh()
	{
		const int rows = 11;
		var vertices = new Vector3[rows * 2];
		for (int i = 0; i < vertices.Length; i++)
			vertices[i] = new Vector3(i % 2 == 0 ? -7 : 7, 0, c_islandLength / 2 - i / 2 * c_islandLength / (rows - 1));
		return new Mesh { name = "Road", vertices = vertices };
	}

	// A junction: the road runs straight to a right-angle turn at 150, heads east and bends back
	// north 80 to the right, where the next island starts. Each turn has its swipe trigger (under
	// the group at the island's origin) and the control point where the turn ends.
	static void Junction(GameObject island, Transform group)
	{
		Transform road = island.transform.Find("RoadCurve");
		Vector3[] points = { Vector3.zero, new Vector3(0, 0, 150), new Vector3(80, 0, 300) };
		Vector3[] lefts = { new Vector3(0, 0, -50), new Vector3(0, 0, 150), new Vector3(80, 0, 150) };
		Vector3[] rights = { new Vector3(0, 0, 50), new Vector3(80, 0, 150), new Vector3(80, 0, 350) };
		for (int i = 0; i < 3; i++)
		{
			Transform waypoint = road.GetChild(i);
			waypoint.localPosition = points[i];
			waypoint.Find("Left").localPosition = lefts[i] - points[i];
			waypoint.Find("Right").localPosition = rights[i] - points[i];
		}
		island.transform.Find("NextPosition").localPosition = points[2];
		SwipeTrigger(group, "SwipeTriggerRight", new Vector3(0, 0, 125), SwipeTriggerHandler.Orientation.eRight, new Vector3(0, 0, 150));
		SwipeTrigger(group, "SwipeTriggerLeft", new Vector3(60, 0, 158), SwipeTriggerHandler.Orientation.eLeft, new Vector3(78, 0, 158));
	}

	static void SwipeTrigger(Transform group, string name, Vector3 position, SwipeTriggerHandler.Orientation orientation, Vector3 turnEnd)
	{
		GameObject trigger = Kit.Obj(name, group, position);
		Kit.Box(trigger, new Vector3(20, 10, 20), true);
		Transform control = Kit.Obj(name + "Point", group, turnEnd).transform;
		Kit.Add<SwipeTriggerHandler>(trigger, h => { h.m_orientation = orientation; h.m_controlPoint = control; });
	}

	// What the tricks and the kite pass: a springboard before the rock (lane x), a slide window and
	// a stunt trigger tagged with its stunt, the kite's trigger above them, and the palms' jump.
	static void Tricks(Transform island, float x, string stunt)
	{
		Transform group = Kit.Obj("Tricks", island).transform;
		Kit.Box(Kit.Add<SpringboardScript>(Kit.Obj("Springboard", group, new Vector3(x, 0, 100))).gameObject, new Vector3(4, 1, 6));
		Kit.Box(Kit.Add<DodgeTriggerScript>(Kit.Obj("DodgeTrigger", group, new Vector3(0, 0, 190))).gameObject, new Vector3(20, 10, 20), true);
		Kit.Box(Kit.Add<StatsTriggerScript>(Kit.Obj(stunt, group, new Vector3(0, 0, 200), stunt)).gameObject, new Vector3(20, 10, 2), true);
		Kit.Box(Kit.Add<KiteMoveTriggerScript>(Kit.Obj("KiteTrigger", group, new Vector3(0, 12, 200)), k => { k.m_kitePos = s_kitePos; k.m_kiteHeightInTrigger = 6; }).gameObject, new Vector3(20, 6, 20), true);
		Kit.Box(Kit.Add<StatsTriggerScript>(Kit.Obj("BetweenPalms", group, new Vector3(0, 0, 220), "BetweenPalms")).gameObject, new Vector3(20, 10, 2), true);
	}

	static void Obstacle(Transform parent, string name, string tag, float x, float z)
	{
		GameObject o = Kit.Obj(name, parent, new Vector3(x, 0, z), tag);
		o.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse")) { name = name };
		Kit.Box(o, new Vector3(4, 4, 2));
		Kit.Add<CharacterDeath>(o);
	}

	// A coin or power-up: BonusItemScript picks it up by its tag when the character enters its trigger.
	static void Bonus(GameObject go, string tag)
	{
		go.tag = tag;
		go.AddComponent<MeshRenderer>();
		Kit.Box(go, new Vector3(2, 2, 2), true);
		Kit.Add<BonusItemScript>(go);
	}

	// A tutorial island's hint triggers (named after their hint), spread along its road; the
	// avoid hint's island has a rock to avoid.
	static void Tips(GameObject island, Tip[] tips)
	{
		Transform group = Kit.Obj("Tips", island.transform).transform;
		for (int i = 0; i < tips.Length; i++)
		{
			Tip tip = tips[i];
			GameObject trigger = Kit.Obj(tip.ToString().Substring(1), group, new Vector3(0, 0, 60 + i * 80));
			Kit.Box(trigger, new Vector3(20, 10, 2), true);
			Kit.Add<TutorialTriggerScript>(trigger, t => t.m_tutorialType = tip);
			if (tip != Tip.eSwipeLRAvoid) continue;
			Junction(island, Kit.Obj("SwipeTriggers", group).transform);
			Obstacle(island.transform.Find("Obstacles"), "Rock", "MedObstacle", 0, 120);
		}
	}
}
