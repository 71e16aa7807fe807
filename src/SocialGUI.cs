/*
 * Draws an immediate-mode leaderboard panel that lists Facebook scores, with share, native
 * leaderboard, invite and Facebook login buttons around it. Enabling the component clears the list
 * and then either initializes the Facebook SDK or calls UpdateScore directly. After init or login,
 * UpdateScore posts the best local score, UpdateScoreCallback then requests the app's score list,
 * and ScoresCallback parses it into m_highscoreUsers and starts one picture download per row.
 * OnGUI reads m_highscoreUsers and scoresMessage on every pass, and Update scrolls the list by
 * touch drag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.MiniJSON;
using Facebook.Unity;
using Telrolin.External;

public class SocialGUI : MonoBehaviour
{
	public Texture m_borderTxt;
	public Rect m_borderRect;

	public Texture m_bgTxt;
	public Rect m_bgRect;

	public Texture m_closeBtn;
	public Rect m_closeRect;

	public Texture m_titleTxt;
	public Rect m_titleRect;

	public Texture m_scrollBg;
	public Rect m_scrollBgRect;

	public Texture[] m_typeBtns;
	public Rect[] m_typeBtnRects;
	private int m_selectedTab;

	public Texture m_fbBtn;
	public Rect m_fbBtnRect;

	public Texture m_gcBtn;
	public Rect m_gcBtnRect;

	public Texture m_inviteTxt;
	public Rect m_inviteRect;
	public GUIStyle m_inviteBtnStyle;

	public Texture m_fbJoinTxt;
	public Rect m_fbJoinRect;

	public Texture m_playJoinTxt;
	public Rect m_playJoinRect;

	private GUIStyle m_emptyStyle;

	public Texture m_defaultUserImg;
	public Texture m_separatorImg;

	/// <summary>
	/// Static so the SDK is initialized once for the whole session, even when the panel is enabled
	/// again or there are several instances.
	/// </summary>
	[HideInInspector] public static bool s_fbInitialized = false;
	public static string m_fbAppId = "YOUR_FACEBOOK_APP_ID";
	public static string s_ogObjUrl = "https://www.facebook.com/KiteSurferGame";
	public static string m_playLeaderboardID = "YOUR_PLAY_LEADERBOARD_ID";
	/// <summary>
	/// Null means nothing is loaded yet. OnEnable clears it and ScoresCallback replaces the whole
	/// array, so code holding an older reference can detect the swap.
	/// </summary>
	public HighscoreUser[] m_highscoreUsers = null;

	public GUIStyle m_nameStyle;
	public GUIStyle m_scoreStyle;
	public GUIStyle m_rankStyle;
	public Rect m_usersScRect;
	public Rect m_usersScViewRect;
	/// <summary>
	/// Scroll offset of the score list: reset in OnEnable, moved by touch in Update and written
	/// back by BeginScrollView in OnGUI.
	/// </summary>
	private Vector2 m_usersPos;
	/// <summary>
	/// Text drawn in place of the list while it is null or empty.
	/// </summary>
	private string scoresMessage = "Loading Scores";

	// For FB initialization
	void OnInitComplete ()
	{
		// The flag is set before UpdateScore so later enables skip FB.Init.
		s_fbInitialized = true;
		UpdateScore ();
	}

	void LoginCallback (ILoginResult result)
	{
		if (result.Error != null) {
			Debug.Log ("LoginCallback: Error Response:\n" + result.Error);
		} else {
			UpdateScore ();
		}
	}

	/// <summary>
	/// Expects a "data" array whose entries hold a "user" object with "id" and "name" plus a
	/// "score". A first pass fills tempUsers and counts the kept entries in len. A second pass
	/// compacts them into an array of exactly len rows. Example: scores 120, 0, 45 give tempUsers
	/// [A, null, C], len 2 and m_highscoreUsers [A, C], and pictures are requested for indices 0
	/// and 1.
	/// </summary>
	void ScoresCallback (IGraphResult result)
	{
		// handle the result
		if (result.Error != null) {
			Debug.LogError (result.Error);
			scoresMessage = "No Scores found";
			return;
		}

		Debug.Log ("Scores result" + result.RawResult);
		Dictionary<string,object> responseDict = Json.Deserialize (result.RawResult) as Dictionary<string,object>;

		object scoresH;
		if (responseDict.TryGetValue ("data", out scoresH)) {
			List<object> scoresList = (scoresH as List<object>);

			if (scoresList.Count > 0) {
				HighscoreUser[] tempUsers = new HighscoreUser[scoresList.Count];
				int len = 0;
				for (int i = 0; i < tempUsers.Length; i++) {
					Dictionary<string, object> dict = scoresList [i] as Dictionary<string,object>;

					object user_l;
					dict.TryGetValue ("user", out user_l);

					object id;
					(user_l as Dictionary<string, object>).TryGetValue ("id", out id);

					object name;
					(user_l as Dictionary<string, object>).TryGetValue ("name", out name);

					object score;
					dict.TryGetValue ("score", out score);

					// Entries with a score of zero or less stay null and are not counted, so they
					// never reach the displayed list.
					if ((long)score > 0) {
						tempUsers [i] = new HighscoreUser ();
						tempUsers [i].UserId = (id as string);
						tempUsers [i].Name = (name as string);
						tempUsers [i].Score = (long)score;
						tempUsers [i].Image = m_defaultUserImg;
						len++;
					} else {
						tempUsers [i] = null;
					}
				}
				
				int index = 0;
				{
					m_highscoreUsers = new HighscoreUser[len];
					for (int i = 0; i < tempUsers.Length; i++) {
						if (tempUsers [i] != null) {
							// Each row starts with the default picture until its download replaces
							// it.
							m_highscoreUsers [index] = new HighscoreUser (tempUsers [i].UserId, tempUsers [i].Name, tempUsers [i].Score, tempUsers [i].Image);
							
							string url = "http://graph.facebook.com/" + tempUsers [i].UserId + "/picture?type=small";
							AssignImageArg arg = new AssignImageArg (url, index);
							// The coroutine is started by name, which passes a single argument
							// object. The index is the compacted position, so the picture lands on
							// the row built from the same entry.
							StartCoroutine ("AssignImage", arg);

							index++;
						}
					}
					// Reached when every entry had a non-positive score, leaving an empty array.
					if (len == 0) {
						scoresMessage = "No Scores Found";
					}
				}
			} else {
				scoresMessage = "No Scores Found";
			}
		} else {
			scoresMessage = "No Scores Found";
		}

	}

	/// <summary>
	/// A negative index, such as the -1 from AssignImageArg's default constructor, skips the
	/// download entirely. The array reference is captured before the yield so it can be compared
	/// afterwards.
	/// </summary>
	IEnumerator AssignImage (AssignImageArg arg)
	{
		if (arg.index >= 0) {
			HighscoreUser[] users = m_highscoreUsers;
			WWW www = new WWW (arg.url);
			yield return www;

			// The list can be cleared by OnEnable or replaced by a later ScoresCallback while the
			// picture downloads. The length check keeps a stale index from writing outside the
			// current array, and the list check keeps it from another user's row.
			if (www.texture != null && m_highscoreUsers != null && arg.index < m_highscoreUsers.Length && users == m_highscoreUsers) {
				m_highscoreUsers [arg.index].Image = www.texture;
			}
			www.Dispose ();
		}
	}

	/// <summary>
	/// Runs whether or not the post succeeded, and always follows with a fresh request for the
	/// app's scores.
	/// </summary>
	void UpdateScoreCallback (IGraphResult result)
	{
		// handle the result
		if (result.Error != null) {
			// handle the error
			Debug.Log ("Score submit failed!");
		} else {
			Debug.Log ("Score submeted");
		}

		// Shows the loading text again until ScoresCallback sets the list or a failure message.
		scoresMessage = "Loading Scores";
		FB.API (string.Format ("/{0}/scores", m_fbAppId), Facebook.Unity.HttpMethod.GET, ScoresCallback, null);
	}

	#region Unity functions

	/// <summary>
	/// Rects are authored by their centre point, and this shifts each one to its top-left corner.
	/// It must run only once, because each run shifts the rects again. Example: x 100 with width
	/// 200 becomes x 0.
	/// </summary>
	void Start ()
	{
		m_borderRect.x -= m_borderRect.width / 2f;
		m_borderRect.y -= m_borderRect.height / 2f;
		m_bgRect.x -= m_bgRect.width / 2f;
		m_bgRect.y -= m_bgRect.height / 2f;

		m_titleRect.x -= m_titleRect.width / 2f;
		m_titleRect.y -= m_titleRect.height / 2f;

		m_closeRect.x -= m_closeRect.width / 2f;
		m_closeRect.y -= m_closeRect.height / 2f;

		m_scrollBgRect.x -= m_scrollBgRect.width / 2f;
		m_scrollBgRect.y -= m_scrollBgRect.height / 2f;

		m_fbBtnRect.x -= m_fbBtnRect.width / 2f;
		m_fbBtnRect.y -= m_fbBtnRect.height / 2f;

		m_gcBtnRect.x -= m_gcBtnRect.width / 2f;
		m_gcBtnRect.y -= m_gcBtnRect.height / 2f;

		m_inviteRect.x -= m_inviteRect.width / 2f;
		m_inviteRect.y -= m_inviteRect.height / 2f;

		m_fbJoinRect.x -= m_fbJoinRect.width / 2f;
		m_fbJoinRect.y -= m_fbJoinRect.height / 2f;

		m_playJoinRect.x -= m_playJoinRect.width / 2f;
		m_playJoinRect.y -= m_playJoinRect.height / 2f;

		for (int i = 0; i < m_typeBtnRects.Length; i++) {
			m_typeBtnRects [i].x -= m_typeBtnRects [i].width / 2f;
			m_typeBtnRects [i].y -= m_typeBtnRects [i].height / 2f;
		}

		m_emptyStyle = new GUIStyle ();
		m_selectedTab = 0;

		m_usersScRect.x -= m_usersScRect.width / 2f;
		m_usersScRect.y -= m_usersScRect.height / 2f;
	}

	/// <summary>
	/// "Old_Score" holds the best score seen, and the posted value is the larger of it and "Score".
	/// Example: Score 50 with Old_Score 80 posts 80 and changes nothing. Score 90 with Old_Score 80
	/// stores 90 and posts 90. The native controller always receives the score, while Facebook
	/// receives it only when logged in.
	/// </summary>
	void UpdateScore ()
	{
		Debug.Log ("Update Score Called");
		int currentScore = PlayerPrefs.GetInt ("Score", 0);
		int oldScore = PlayerPrefs.GetInt ("Old_Score", 0);
		int postScore = oldScore;
		
		if (currentScore > oldScore) {
			PlayerPrefs.SetInt ("Old_Score", currentScore);
			postScore = currentScore;
		}
		GameObject.Find ("SocialController").GetComponent<SocialController> ().SubmitScore (postScore);
		{
			if (FB.IsLoggedIn) {
				Dictionary<string, string> scoresData = new Dictionary<string, string> ();
				scoresData.Add ("score", postScore.ToString ());
				FB.API ("/me/scores", Facebook.Unity.HttpMethod.POST, UpdateScoreCallback, scoresData);
			}
		}
	}

	void OnEnable ()
	{
		// Clearing the list makes OnGUI show scoresMessage until the next ScoresCallback arrives.
		if (m_highscoreUsers != null) {
			m_highscoreUsers = null;
		}

		// initialize FB SDK
		if (!s_fbInitialized) {
			FB.Init (OnInitComplete);
		} else {
			UpdateScore ();
		}

		m_usersPos = Vector2.zero;
	}

	void Update ()
	{
		if (Input.touchCount > 0) {
			if (m_highscoreUsers != null && m_highscoreUsers.Length > 0) {
				Touch touch = Input.touches [0];
				// Drag distance is scaled by 100 times the frame time, and scrolling only happens
				// when rows exist.
				m_usersPos.y += (touch.deltaPosition.y * 100 * Time.deltaTime);
			}
		}
	}


	void OnGUI ()
	{
		// Layout uses a 1136-unit-wide reference with its origin at the screen centre, and the
		// same factor on both axes keeps proportions. Example: on a 2272-pixel-wide screen sx is
		// 2, so a 100-unit rect draws 200 pixels wide.
		float sx = Screen.width / 1136.0f;
		GUI.matrix = Matrix4x4.TRS (new Vector3 (Screen.width / 2f, Screen.height / 2f), Quaternion.identity, new Vector3 (sx, sx, 1.0f));

		GUI.DrawTexture (m_borderRect, m_borderTxt);
		GUI.DrawTexture (m_bgRect, m_bgTxt);

		// While the invisible button is held, its texture below is dimmed to 75% alpha. The action
		// runs only on the pass where the current event is already marked Used. Closing hands
		// input and the camera back to the menu and disables this component, which stops OnGUI.
		if (GUI.RepeatButton (m_closeRect, string.Empty, m_emptyStyle)) {
			if (Event.current.type == EventType.Used) {
				MenuInputScript menuScript = GameObject.Find ("MenuObjects").GetComponent<MenuInputScript> ();
				menuScript.EnableInput ();
				menuScript.m_mainCamera.enabled = true;
				this.enabled = false;
			} else {
				GUI.color = new Color (1f, 1f, 1f, 0.75f);
			}
		} else if (Input.GetKeyDown (KeyCode.Escape)) {
			MenuInputScript menuScript = GameObject.Find ("MenuObjects").GetComponent<MenuInputScript> ();
			menuScript.EnableInput ();
			menuScript.m_mainCamera.enabled = true;
			this.enabled = false;
		}
		GUI.DrawTexture (m_closeRect, m_closeBtn);
		// Resetting after each button keeps one button's dimming from tinting the next drawing.
		GUI.color = Color.white;
		GUI.DrawTexture (m_titleRect, m_titleTxt);
		GUI.DrawTexture (m_scrollBgRect, m_scrollBg);

		// facebook share
		if (GUI.RepeatButton (m_fbBtnRect, string.Empty, m_emptyStyle)) {
			if (Event.current.type == EventType.Used) {
				NativeCallsController.OpenShareButtonClick (0, string.Empty);
			} else {
				GUI.color = new Color (1f, 1f, 1f, 0.75f);
			}
		}
		GUI.DrawTexture (m_fbBtnRect, m_fbBtn);
		GUI.color = Color.white;

		// native leaderboard
		if (GUI.RepeatButton (m_gcBtnRect, string.Empty, m_emptyStyle)) {
			if (Event.current.type == EventType.Used) {
				GameObject.Find ("SocialController").GetComponent<SocialController> ().OpenLeaderboardNativeUi ();
			} else {
				GUI.color = new Color (1f, 1f, 1f, 0.75f);
			}
		}
		GUI.DrawTexture (m_gcBtnRect, m_gcBtn);
		GUI.color = Color.white;

		// invite
		if (GUI.RepeatButton (m_inviteRect, string.Empty, m_emptyStyle)) {
			if (Event.current.type == EventType.Used) {
				if (FB.IsLoggedIn) {
					FB.AppRequest ("Hey, Play KiteSurfer!!", null, null, null, null, null, null, result => {
						Debug.Log (result.RawResult);
					});
				}
			} else {
				GUI.color = new Color (1f, 1f, 1f, 0.75f);
			}
		}
		GUI.DrawTexture (m_inviteRect, m_inviteTxt);
		GUI.Label (m_inviteRect, "INVITE", m_inviteBtnStyle);
		GUI.color = Color.white;

		// The list area is drawn only when logged in and the "FrndsListState" preference is 1,
		// which is its default. When logged in with the preference at 0, that area stays blank and
		// no join button appears.
		if (FB.IsLoggedIn && PlayerPrefs.GetInt ("FrndsListState", 1) == 1) {
			if (m_highscoreUsers != null && m_highscoreUsers.Length > 0) {
				// users
				// scrollbar style
				GUI.skin.verticalScrollbar.normal.background = null;
				GUI.skin.verticalScrollbarThumb.normal.background = null;
				float imgSize = 60;			
				float padding = 10;
				// Each row is 80 units tall, so 5 rows give a scroll content height of 400.
				float uItemHeight = imgSize + (padding * 2);
				m_usersScViewRect.height = m_highscoreUsers.Length * uItemHeight;
				m_usersPos = GUI.BeginScrollView (m_usersScRect, m_usersPos, m_usersScViewRect);
				for (int i = 0; i < m_highscoreUsers.Length; i++) {
					// Columns start at x 20 for the rank, 90 for the picture, 170 for the name
					// (330 wide) and 520 for the score, which stretches to the view's right edge.
					Rect pRect = new Rect (2 * padding, i * uItemHeight + padding, imgSize, imgSize);
					GUI.Label (pRect, string.Format ("{0}", i + 1), m_rankStyle);
					
					pRect.x += imgSize + padding;
					GUI.DrawTexture (pRect, m_highscoreUsers [i].Image);
					
					pRect.x += imgSize + padding * 2;
					pRect.width = 330;
					GUI.Label (pRect, m_highscoreUsers [i].Name, m_nameStyle);
					
					pRect.x += pRect.width + padding * 2;
					pRect.width = m_usersScViewRect.width - pRect.x;
					GUI.Label (pRect, string.Format ("{0}", m_highscoreUsers [i].Score), m_scoreStyle);

					// The separator sits on the top edge of every row except the first.
					if (i > 0 && i < m_highscoreUsers.Length) {
						Rect linePos = new Rect (0, i * uItemHeight, m_separatorImg.width, m_separatorImg.height);
						GUI.DrawTexture (linePos, m_separatorImg);
					}
				}
				GUI.EndScrollView ();
			} else {
				GUI.Label (m_usersScRect, scoresMessage, m_rankStyle);
			}
		} else if (!FB.IsLoggedIn) {
			if (GUI.RepeatButton (m_fbJoinRect, string.Empty, m_emptyStyle)) {
				if (Event.current.type == EventType.Used) {
					List<string> permissions = new List<string>();
					permissions.Add("publish_actions");
					FB.LogInWithPublishPermissions (permissions, LoginCallback);
				} else {
					GUI.color = new Color (1f, 1f, 1f, 0.75f);
				}
			}
			GUI.DrawTexture (m_fbJoinRect, m_fbJoinTxt);
			GUI.color = Color.white;
		}
	}
	#endregion

	/// <summary>
	/// Mutable row record. The parameterless constructor leaves UserId null until it is assigned.
	/// </summary>
	public class HighscoreUser
	{
		private string m_userId;
		private string m_name;
		private long m_score;
		private Texture m_image;

		public HighscoreUser ()
		{
			m_name = string.Empty;
			m_score = 0;
			m_image = null;
		}

		public HighscoreUser (string userId, string name, long score, Texture image)
		{
			m_userId = userId;
			m_name = name;
			m_score = score;
			m_image = image;
		}

		public string UserId {
			get { return m_userId; }
			set { m_userId = value; }
		}

		public string Name {
			get { return m_name; }
			set { m_name = value; }
		}

		public long Score {
			get { return m_score; }
			set { m_score = value; }
		}

		public Texture Image {
			get { return m_image; }
			set { m_image = value; }
		}
	}

	/// <summary>
	/// Bundles the URL and row index into the single argument that a name-started coroutine
	/// accepts.
	/// </summary>
	class AssignImageArg
	{
		public string url;
		public int index;

		public AssignImageArg ()
		{
			url = string.Empty;
			index = -1;
		}

		public AssignImageArg (string s, int i)
		{
			url = s;
			index = i;
		}
	}
}
