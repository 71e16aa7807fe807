using Facebook.Unity;
using System;
using Telrolin.External;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Missions screen drawn with IMGUI: the three current missions as the pause screen shows them.
/// Opened from the menu (no parent) or from the game-over screen (m_parentObj); the store and
/// settings opened from here get this object as their parent and hand back by enabling this
/// component.
/// </summary>
public class MissionsGUI : MonoBehaviour {
	public Texture m_borderTxt;
	public Rect m_borderRect;
	public Texture m_bgTxt;
	public Rect m_bgRect;
	public Texture m_titleTxt;
	public Rect m_titleRect;
	public Texture m_closeBtn;
	public Rect m_closeRect;
	private GUIStyle m_emptyStyle;
	public string m_currMultiTitle;
	public Rect m_currMultiTitleRect;
	public GUIStyle m_currMultiTitleStyle;
	public GUIStyle m_currMultiValStyle;
	public Rect m_currMultiValRect;
	public Rect[] m_missionTxtRects;
	public Texture[] m_checkBoxTxts;
	public Texture m_skipBtn;
	public Texture m_specBtn;
	public GUIStyle m_missionTxtStyle;
	public GUIStyle m_buttonTxtStyle;
	public Texture m_ccBg;
	public Rect m_ccBgRect;
	public GUIStyle m_ccStyle;
	public Rect m_ccLblRect;
	public Texture m_ccAddBtn;
	public Rect m_ccAddBtnRect;
	public GameObject m_parentObj;
	private int m_enabledFrame;

	private void Start () {
		// Inspector rects are authored by their centre, as in PauseGUI.
		m_borderRect.x -= m_borderRect.width/2.0f;
		m_borderRect.y -= m_borderRect.height/2.0f;
		
		m_bgRect.x -= m_bgRect.width/2.0f;
		m_bgRect.y -= m_bgRect.height/2.0f;
		
		m_titleRect.x -= m_titleRect.width/2.0f;
		m_titleRect.y -= m_titleRect.height/2.0f;
		
		m_closeRect.x -= m_closeRect.width/2.0f;
		m_closeRect.y -= m_closeRect.height/2.0f;
		
		m_currMultiTitleRect.x -= m_currMultiTitleRect.width/2.0f;
		m_currMultiTitleRect.y -= m_currMultiTitleRect.height/2.0f;
		
		m_currMultiValRect.x -= m_currMultiValRect.width/2.0f;
		m_currMultiValRect.y -= m_currMultiValRect.height/2.0f;
		
		for(int i=0; i<m_missionTxtRects.Length; i++) {
			m_missionTxtRects[i].x -= m_missionTxtRects[i].width/2.0f;
			m_missionTxtRects[i].y -= m_missionTxtRects[i].height/2.0f;
		}
		
		m_ccBgRect.x -= m_ccBgRect.width/2.0f;
		m_ccBgRect.y -= m_ccBgRect.height/2.0f;
		
		m_ccLblRect.x -= m_ccLblRect.width/2.0f;
		m_ccLblRect.y -= m_ccLblRect.height/2.0f;
		
		m_ccAddBtnRect.x -= m_ccAddBtnRect.width/2.0f;
		m_ccAddBtnRect.y -= m_ccAddBtnRect.height/2.0f;
		
		m_emptyStyle = new GUIStyle();
	}
	
	private void OnEnable () {
		// Settings and store hand back on Escape by enabling this screen in the same frame; that
		// key press must not close this screen as well.
		m_enabledFrame = Time.frameCount;
	}
	
	private void OpenStore() {
		StoreGUI storeGUI = GameObject.Find("StoreGUI").GetComponent<StoreGUI>();
		// The store hands back with DeactivateSelector when this screen has a parent (game scene)
		// and with ResumeRenderer otherwise (menu), so the selector is shown by the matching object.
		if(m_parentObj != null) {
			GameObject.Find("InputManager").SendMessage("ShowCharsSelector");
		}
		else {
			GameObject.Find("MenuObjects").SendMessage("ShowCharsSelector");
		}
		storeGUI.m_parentObj = this.gameObject;
		storeGUI.enabled = true;
		storeGUI.SetActiveTab(3);
		this.enabled = false;
	}
	
	private void OpenSettings() {
		SettingsGUI settingsGUI = GameObject.Find("SettingsGUI").GetComponent<SettingsGUI>();
		settingsGUI.m_parentObj = this.gameObject;
		settingsGUI.enabled = true;
		this.enabled = false;
	}
	
	private void Close() {
		if(m_parentObj != null) {
			GameoverGUI gameoverGUI = m_parentObj.GetComponent<GameoverGUI>();
			if(gameoverGUI != null) {
				gameoverGUI.enabled = true;
			}
			// The parent is kept while the store or settings are open, since the store reads it
			// on its way back; it is cleared only when this screen itself closes.
			m_parentObj = null;
			this.enabled = false;
		}
		else if(SceneManager.GetActiveScene().buildIndex == 0) {
			MenuInputScript menuScript = GameObject.Find("MenuObjects").GetComponent<MenuInputScript>();
			menuScript.EnableInput();
			menuScript.m_mainCamera.enabled = true;
			this.enabled = false;
		}
	}
	
	private void OnGUI () {
		float mod = Screen.width/1136.0f;
		GUI.matrix = Matrix4x4.TRS(new Vector3(Screen.width*0.5f, Screen.height*0.5f), Quaternion.identity, new Vector3(mod, mod, 1.0f));
		
		GUI.DrawTexture(m_borderRect, m_borderTxt);
		GUI.DrawTexture(m_bgRect, m_bgTxt);
		
		if(GUI.RepeatButton(m_closeRect, string.Empty, m_emptyStyle)) {
			if(Event.current.type == EventType.Used) {
				Close();
			}
			else {
				GUI.color = new Color(1.0f, 1.0f, 1.0f, 0.75f);
			}
		}
		else if(Input.GetKeyDown(KeyCode.Escape) && Time.frameCount != m_enabledFrame) {
			Close();
		}
		GUI.DrawTexture(m_closeRect, m_closeBtn);
		GUI.color = Color.white;
		
		float xStep = 40.0f;
		
		GUI.DrawTexture(m_titleRect, m_titleTxt);
		
		GUI.Label(m_currMultiTitleRect, m_currMultiTitle, m_currMultiTitleStyle);
		GUI.Label(m_currMultiValRect, string.Format("{0}X", PlayerPrefs.GetInt("GlobalMultiplier", 1)), m_currMultiValStyle);
		
		GUI.DrawTexture(m_ccBgRect, m_ccBg);
		int coins = PlayerPrefs.GetInt("CoinsCount", 0);
		GUI.Label(m_ccLblRect, string.Format("{0}", coins), m_ccStyle);
		if(GUI.RepeatButton(m_ccAddBtnRect, string.Empty, m_emptyStyle)) {
			if(Event.current.type == EventType.Used) {
				OpenStore();
			}
			else {
				GUI.color = new Color(1.0f, 1.0f, 1.0f, 0.75f);
			}
		}
		GUI.DrawTexture(m_ccAddBtnRect, m_ccAddBtn);
		GUI.color = Color.white;
		
		// One row per text rect, read from CurrentMission1 to CurrentMission3 as in PauseGUI: text,
		// action button, check box and skip button from left to right.
		for(int i=0; i<m_missionTxtRects.Length; i++) {
			string missionId = string.Format("CurrentMission{0}", i+1);
			string currMission = PlayerPrefs.GetString(missionId, string.Empty);
			string currProg = PlayerPrefs.GetString(currMission + "_ProgressString", string.Empty);
			string currDesc = currMission;
			if(currProg != string.Empty) {
				currDesc += "|" + currProg;
			}
			GUI.Label(m_missionTxtRects[i], currDesc, m_missionTxtStyle);
			
			int currFinished = PlayerPrefs.GetInt(currMission + "_Finished", 0);
			int currSkip = PlayerPrefs.GetInt(currMission + "_Skip", 0);
			string currAction = PlayerPrefs.GetString(currMission + "_Action", string.Empty);
			
			Rect r = new Rect();
			r.width = m_specBtn.width;
			r.height = m_specBtn.height;
			r.x = m_missionTxtRects[i].x + m_missionTxtRects[i].width + xStep*0.5f;
			r.y = m_missionTxtRects[i].y + (m_missionTxtRects[i].height - r.height)/2.0f;
			
			if(currFinished == 0 && currAction != string.Empty) {
				if(GUI.RepeatButton(r, string.Empty, m_emptyStyle)) {
					if(Event.current.type == EventType.Used) {
						DoAction(currMission, currAction.ToLower());
					}
					else {
						GUI.color = new Color(1.0f, 1.0f, 1.0f, 0.75f);
					}
				}
				GUI.DrawTexture(r, m_specBtn);
				GUI.Label(r, currAction, m_buttonTxtStyle);
				GUI.color = Color.white;
			}
			
			r.x += r.width + xStep*0.5f;
			r.width = m_checkBoxTxts[currFinished].width;
			r.height = m_checkBoxTxts[currFinished].height;
			GUI.DrawTexture(r, m_checkBoxTxts[currFinished]);
			
			r.x += r.width + xStep*0.5f;
			r.width = m_skipBtn.width;
			r.height = m_skipBtn.height;
			if(currFinished == 1) {
				GUI.color = new Color(1.0f, 1.0f, 1.0f, 0.75f);
			}
			else {
				if(GUI.RepeatButton(r, string.Empty, m_emptyStyle)) {
					if(Event.current.type == EventType.Used) {
						// With too few coins the native dialog opens; its answer comes back
						// through MessageButtonPressed.
						if(coins >= currSkip) {
							PlayerPrefs.SetInt("CoinsCount", coins-currSkip);
							PlayerPrefs.SetInt(currMission + "_Finished", 1);
							PlayerPrefs.SetInt(currMission + "_Skipped", 1);
							UpdateMissionsIndex();
						}
						else {
							NativeCallsController.OpenDialog(gameObject.name, "Not enough coins!", "Would you like to purchase more ?", "Yes", "No");
						}
					}
					else {
						GUI.color = new Color(1.0f, 1.0f, 1.0f, 0.75f);
					}
				}
			}
			GUI.DrawTexture(r, m_skipBtn);
			GUI.Label(r, string.Format("{0}", currSkip), m_buttonTxtStyle);
			GUI.color = Color.white;
		}
	}
	
	private void DoAction(string currMission, string action) {
		if(action == "settings") {
			OpenSettings();
		}
		else if(action == "rate") {
			NativeCallsController.ShowRateUs();
			FinishMission(currMission);
		}
		else if(action == "invite") {
			if(FB.IsLoggedIn) {
				FB.AppRequest(
					"Play KiteSurfer!",
					null,
					null,
					null,
					null,
					string.Empty,
					string.Empty,
					AppReqCallback
				);
			}
		}
		else if(action == "connect") {
			if(FB.IsLoggedIn) {
				FinishMission(currMission);
			}
			else if(!SocialGUI.s_fbInitialized) {
				FB.Init(OnInitComplete, null, SocialGUI.m_fbAppId);
			}
			else {
				Login();
			}
		}
		else if(action == "like") {
			Application.OpenURL(SocialGUI.s_ogObjUrl);
			FinishMission(currMission);
		}
		else if(action == "share") {
			if(FB.IsLoggedIn) {
				FB.FeedShare(
					string.Empty,
					new Uri(SocialGUI.s_ogObjUrl),
					string.Format("I have scored {0} points!", PlayerPrefs.GetInt("Old_Score", 0)),
					string.Empty,
					string.Empty,
					null,
					string.Empty,
					FeedCallback
				);
			}
		}
	}
	
	private void UpdateMissionsIndex() {
		GameObject statsManager = GameObject.Find("StatsManager");
		if(statsManager != null) {
			statsManager.SendMessage("UpdateMissionsIndex");
		}
	}
	
	private void FinishMission(string currMission) {
		PlayerPrefs.SetInt(currMission + "_Finished", 1);
		GameObject.Find("SocialController").GetComponent<SocialController>().SubmitAchievement(PlayerPrefs.GetString(currMission + "_PlayId", string.Empty));
		UpdateMissionsIndex();
	}
	
	/// <summary>
	/// Finishes the first current mission whose action matches; used by the Facebook callbacks.
	/// </summary>
	private void FinishActionMission(string action) {
		for(int i=1; i<4; i++) {
			string missionId = string.Format("CurrentMission{0}", i);
			string currMission = PlayerPrefs.GetString(missionId, string.Empty);
			string currAction = PlayerPrefs.GetString(currMission + "_Action", string.Empty);
			if(currAction.ToLower() == action) {
				FinishMission(currMission);
				break;
			}
		}
	}
	
	private void Login() {
		List<string> permissions = new List<string>();
		permissions.Add("publish_actions");
		FB.LogInWithPublishPermissions(permissions, LoginCallback);
	}
	
	private void OnInitComplete() {
		SocialGUI.s_fbInitialized = true;
		if(FB.IsLoggedIn) {
			FinishActionMission("connect");
		}
		else {
			Login();
		}
	}
	
	private void LoginCallback(ILoginResult result) {
		if(result.Error != null) {
			Debug.Log("LoginCallback: Error Response:\n" + result.Error);
		}
		else {
			FinishActionMission("connect");
		}
	}
	
	private void AppReqCallback(IAppRequestResult result) {
		if(result.Error == null) {
			FinishActionMission("invite");
		}
	}
	
	private void FeedCallback(IShareResult result) {
		if(result.Error == null) {
			FinishActionMission("share");
		}
	}
	
	public void MessageButtonPressed(string arg) {
		// Every native dialog answer reaches this object and the pause screen alike, so only the
		// screen that is showing acts on it.
		if(arg == "Yes" && this.enabled) {
			OpenStore();
		}
	}
}
