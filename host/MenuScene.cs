/*
 * Builds the menu scene in code: a tagged main camera with sound, six tagged menu objects placed
 * where a tap at their listed screen point lands, the store, settings, missions, social and
 * services screens, hidden characters and boards, a loading screen, the world selector, and the
 * menu's animators and managers. References gathered along the way (play object, camera, selector,
 * characters, boards and loading parts) are handed to MenuInputScript, so each must be built
 * before that call.
 */
using UnityEngine;

/// <summary>
/// "MenuScene", build index 0: the 3D menu whose tagged objects are tapped through the camera,
/// the world selector and the menu's screens.
/// </summary>
public static class MenuScene
{
	/// <summary>
	/// Characters sizes the character array, and Boards sizes both the board meshes and the board
	/// textures given to MenuInputScript, so each count stays in step with its arrays.
	/// </summary>
	public const int Characters = 7, Boards = 12;

	/// <summary>The tagged menu objects and their screen points (a tap there hits them).</summary>
	public static readonly (string tag, float x, float y)[] Buttons =
	{
		("MenuStore", 236, 209), ("MenuPlay", 568, 209), ("MenuMissions", 900, 209),
		("MenuSocial", 236, 431), ("MenuSettings", 568, 431), ("MenuMore", 900, 431),
	};

	public static void Build()
	{
		GameObject camObj = Kit.Obj("Main Camera", null, "MainCamera");
		Camera cam = camObj.AddComponent<Camera>();
		camObj.AddComponent<AudioSource>();
		Kit.Add<SoundsManager>(camObj, s => s.m_audioSources = new AudioSource[0]);
		Kit.Add<MenuCameraHandler>(camObj);
		// MenuCameraHandler places the camera here in Awake; the menu objects stand 10 units ahead.
		Vector3 camPos = new Vector3(-1.06987f, 4.633218f, -9.02648f);
		Transform play = null;
		foreach (var b in Buttons)
		{
			// screen point -> offset on the plane 10 units ahead (60° field of view)
			float halfH = 10f * Mathf.Tan(30f * Mathf.Deg2Rad), halfW = halfH * Screen.width / Screen.height;
			// x runs from the left edge, while y counts down from the top edge, so it is flipped
			// into an up-positive offset. With a 1280×720 screen, halfH = 10·tan 30° ≈ 5.774 and
			// halfW ≈ 10.264. MenuPlay at (568, 209) gives x ≈ (0.8875 − 1)·10.264 ≈ −1.155 and y
			// ≈ (1 − 0.5806)·5.774 ≈ 2.422, so it stands at camPos + (−1.155, 2.422, 10).
			var offset = new Vector3((b.x / Screen.width * 2 - 1) * halfW, (1 - b.y / Screen.height * 2) * halfH, 10f);
			GameObject go = Kit.Obj(b.tag, null, b.tag);
			// The offset is added with no camera rotation, so the object only lines up with its
			// tap point while the camera looks straight along +z.
			go.transform.position = camPos + offset;
			Kit.Box(go, new Vector3(2, 2, 1));
			go.AddComponent<AudioSource>();
			// Only MenuPlay is animated and remembered; without it, m_playObject below would be
			// null.
			if (b.tag == "MenuPlay")
			{
				Kit.Anim(go, "PlayAnimation");
				play = go.transform;
			}
		}

		GameObject selector;
		// Screens.Store fills selector, which MenuInputScript receives as its character selector.
		Screens.Store(out selector);
		Screens.Settings();
		Screens.Missions();
		Screens.Social();
		Screens.Services();

		GameObject menu = Kit.Obj("MenuObjects");
		Kit.Obj("CharacterParent", menu.transform);
		var chars = new Transform[Characters];
		for (int i = 0; i < Characters; i++)
		{
			GameObject c = Kit.Obj("MenuCharacter" + i, menu.transform);
			Kit.Anim(c, "Idle", "Look");
			Kit.Add<MenuCharacterAnimator>(c, a => a.m_animNames = new[] { "Idle", "Look" });
			// Every character starts hidden, and chars[i] holds MenuCharacter i.
			c.SetActive(false);
			chars[i] = c.transform;
		}
		GameObject board = Kit.Obj("MenuBoard", menu.transform);
		board.AddComponent<MeshFilter>();
		board.AddComponent<MeshRenderer>();
		var boardMeshes = new SkinnedMeshRenderer[Boards];
		for (int i = 0; i < Boards; i++)
		{
			boardMeshes[i] = Kit.Obj("Board" + i, menu.transform).AddComponent<SkinnedMeshRenderer>();
			boardMeshes[i].sharedMesh = new Mesh { name = "Board" + i };
			// Each board gets its own mesh named after it and starts hidden; boardMeshes[i] is
			// Board i.
			boardMeshes[i].gameObject.SetActive(false);
		}

		GameObject loading = Kit.Obj("LoadingScreen");
		// A centred 1136×640 inset, spanning −568..568 across and −320..320 up and down.
		loading.AddComponent<GUITexture>().pixelInset = new Rect(-568, -320, 1136, 640);
		Kit.Add<DrawLoadingScript>(loading);
		GUITexture missionsBg = Kit.Obj("MissionsBg", loading.transform).AddComponent<GUITexture>();
		missionsBg.pixelInset = new Rect(-300, -150, 600, 200);
		GUITexture loadingTitle = Kit.Obj("LoadingTitle", loading.transform).AddComponent<GUITexture>();
		loadingTitle.pixelInset = new Rect(-200, 150, 400, 80);
		var missionTexts = new GUIText[3];
		for (int i = 0; i < 3; i++)
		{
			missionTexts[i] = Kit.Obj("MissionText" + (i + 1), loading.transform).AddComponent<GUIText>();
			missionTexts[i].fontSize = 24;
			// The three mission lines sit 50 pixels apart, at y offsets 20, −30 and −80.
			missionTexts[i].pixelOffset = new Vector2(-280, 20 - 50 * i);
		}
		// This runs after every child exists. Passing true also reaches inactive children, and the
		// loading object's own texture is included, so LoadingScreen, MissionsBg and LoadingTitle
		// each get the texture Kit.Tex returns for their name.
		foreach (GUITexture t in loading.GetComponentsInChildren<GUITexture>(true)) t.texture = Kit.Tex(t.name);

		Kit.Add<MenuInputScript>(menu, m =>
		{
			m.m_playObject = play;
			m.m_mainCamera = cam;
			m.m_characterSelector = selector;
			m.m_waterEffect = Kit.Obj("WaterEffect");
			m.m_menuBoard = board;
			m.m_charTransforms = chars;
			m.m_boardMeshes = boardMeshes;
			m.m_boardTextures = Kit.Texs("BoardTexture", Boards);
			m.m_loadingScreen = loading;
			m.m_missionsBg = missionsBg;
			m.m_loadingTitle = loadingTitle;
			m.m_missionsTexts = missionTexts;
		});

		Kit.Add<WorldSelector>(Kit.Obj("WorldSelectorUI"), w =>
		{
			w.enabled = false;
			w.m_bgRect = Kit.R(0, 0, 900, 520);
			w.m_titleRect = Kit.R(0, -200, 400, 80);
			// The selector starts disabled, and its four rects pair by index with the four normal
			// and four locked textures.
			w.m_btnRects = new[] { Kit.R(-270, 0, 220, 220), Kit.R(0, 0, 220, 220), Kit.R(270, 0, 220, 220), Kit.R(0, 230, 200, 70) };
			w.m_btnTextures = Kit.Texs("WorldButton", 4);
			w.m_lockBtnTextures = Kit.Texs("WorldLocked", 4);
		});

		GameObject title = Kit.Obj("MenuTitle");
		Kit.Anim(title, "TitleAnimation");
		Kit.Add<MenuTitleAnimator>(title, t => t.m_playDelay = 5f);
		GameObject wood = Kit.Obj("MenuWood");
		Kit.Anim(wood).AddClip("ShakeWoodObjMenu", 1f, WrapMode.Loop);
		Kit.Add<ShakeWoodObj>(wood, s => s.m_isMenuAnimation = true);
		// Islands drift past behind the surfer; the road's start sways from side to side.
		for (int i = 0; i < 3; i++)
			Kit.Add<IslandAnimator>(Kit.Obj("MenuIsland" + i, null, new Vector3(i % 2 == 0 ? -40 : 40, 0, 100 + 100 * i)), a => a.m_destroyDistance = 50);
		// The road stands 20 ahead, and its three waypoints are created at z 0, 50 and 100 under
		// it.
		GameObject road = Kit.Obj("MenuRoad", null, new Vector3(0, 0, 20));
		Kit.Add<BezierCurveManager>(road);
		for (int i = 0; i < 3; i++) Kit.Add<BezierWaypoint>(Kit.Obj("Waypoint" + i, road.transform, new Vector3(0, 0, 50 * i)));
		Kit.Add<RoadChanger>(road);
		Kit.Add<PlatformsSwitcher>(Kit.Obj("PlatformsSwitcher"));
		Kit.Add<DeviceManager>(Kit.Obj("DeviceManager"));
		Kit.Add<GameManager>(Kit.Obj("GameManager"));
		Kit.Add<GarbageCollector>(Kit.Obj("GarbageCollector"));
		Kit.Add<PushNotificationsHandler>(Kit.Obj("PushNotificationsHandler"));
		GameObject fps = Kit.Obj("DisplayFPS");
		fps.AddComponent<GUIText>();
		Kit.Add<DisplayFPS>(fps);
	}
}
