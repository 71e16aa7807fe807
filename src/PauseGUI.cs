/*
 * Draws the in-game pause panel with Unity's immediate-mode GUI. The panel shows the global
 * multiplier, the coin count, one row per current mission (with action, checkbox and skip
 * controls) and a row of pause buttons. All mission and coin state lives in PlayerPrefs keys built
 * from the mission's stored name, such as name + "_Finished"; these are read every frame and
 * written when an action or skip completes. Buttons open other screens by enabling that component,
 * setting its m_parentObj to this object and disabling this one. Facebook callbacks and the dialog
 * reply arrive later and look up the matching mission again by its action.
 */
using Facebook.Unity;
using System;
using Telrolin.External;
using System.Collections.Generic;
using UnityEngine;

public class PauseGUI : MonoBehaviour {
	public Texture m_borderTxt;
	public Rect m_borderRect;
	public Texture m_bgTxt;
	public Rect m_bgRect;
	public Texture m_titleTxt;
	public Rect m_titleRect;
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
	public Rect[] m_pauseBtnRects;
	public Texture[] m_pauseBtnTxts;
	public Texture m_ccBg;
	public Rect m_ccBgRect;
	public GUIStyle m_ccStyle;
	public Rect m_ccLblRect;
	public Texture m_ccAddBtn;
	public Rect m_ccAddBtnRect;
	public IngameHUD m_parentHud;

	/// <summary>
	/// Rects are authored by their centre, relative to the screen centre. Shifting each by half its
	/// size turns it into the top-left form that GUI drawing expects, e.g. width 200 at x=0 becomes
	/// x=-100. Running this again would shift everything a second time.
	/// </summary>
	private void Start () {
		m_borderRect.x -= m_borderRect.width/2.0f;
		m_borderRect.y -= m_borderRect.height/2.0f;
		
		m_bgRect.x -= m_bgRect.width/2.0f;
		m_bgRect.y -= m_bgRect.height/2.0f;
		
		m_titleRect.x -= m_titleRect.width/2.0f;
		m_titleRect.y -= m_titleRect.height/2.0f;
		
		m_currMultiTitleRect.x -= m_currMultiTitleRect.width/2.0f;
		m_currMultiTitleRect.y -= m_currMultiTitleRect.height/2.0f;
		
		m_currMultiValRect.x -= m_currMultiValRect.width/2.0f;
		m_currMultiValRect.y -= m_currMultiValRect.height/2.0f;
		
		for(int i=0; i<m_missionTxtRects.Length; i++) {
			m_missionTxtRects[i].x -= m_missionTxtRects[i].width/2.0f;
			m_missionTxtRects[i].y -= m_missionTxtRects[i].height/2.0f;
		}
		
		for(int i=0; i<m_pauseBtnRects.Length; i++) {
			m_pauseBtnRects[i].x -= m_pauseBtnRects[i].width/2.0f;
			m_pauseBtnRects[i].y -= m_pauseBtnRects[i].height/2.0f;
		}
		
		m_ccBgRect.x -= m_ccBgRect.width/2.0f;
		m_ccBgRect.y -= m_ccBgRect.height/2.0f;
		
		m_ccLblRect.x -= m_ccLblRect.width/2.0f;
		m_ccLblRect.y -= m_ccLblRect.height/2.0f;
		
		m_ccAddBtnRect.x -= m_ccAddBtnRect.width/2.0f;
		m_ccAddBtnRect.y -= m_ccAddBtnRect.height/2.0f;
		
		// A style with no background, so each button is an invisible hit area and its texture is
		// drawn separately after it.
		m_emptyStyle = new GUIStyle();
	}
	
	/// <summary>
	/// Opens the store on tab 3. The coin "add" button and a "Yes" dialog reply both call this.
	/// </summary>
	private void OpenStore() {
		StoreGUI storeGUI = GameObject.Find("StoreGUI").GetComponent<StoreGUI>();
		GameObject.Find("InputManager").SendMessage("ShowCharsSelector");
		storeGUI.m_parentObj = this.gameObject;
		storeGUI.enabled = true;
		storeGUI.SetActiveTab(3);
		this.enabled = false;
	}
	
	private void OnGUI () {
		// The layout is designed for a width of 1136 and scaled uniformly from the screen width
		// alone, e.g. width 568 gives mod 0.5. The translation puts the GUI origin at the screen
		// centre, which the centred rects from Start rely on.
		float mod = Screen.width/1136.0f;
		GUI.matrix = Matrix4x4.TRS(new Vector3(Screen.width*0.5f, Screen.height*0.5f), Quaternion.identity, new Vector3(mod, mod, 1.0f));
		
		GUI.DrawTexture(m_borderRect, m_borderTxt);
		GUI.DrawTexture(m_bgRect, m_bgTxt);
		
		float xStep = 40.0f;
		
		GUI.DrawTexture(m_titleRect, m_titleTxt);
		
		GUI.Label(m_currMultiTitleRect, m_currMultiTitle, m_currMultiTitleStyle);
		GUI.Label(m_currMultiValRect, string.Format("{0}X", PlayerPrefs.GetInt("GlobalMultiplier", 1)), m_currMultiValStyle);
		
		GUI.DrawTexture(m_ccBgRect, m_ccBg);
		int coins = PlayerPrefs.GetInt("CoinsCount", 0);
		GUI.Label(m_ccLblRect, string.Format("{0}", coins), m_ccStyle);
		// If the button reports true while the current event is not yet Used, it only dims to
		// alpha 0.75 as press feedback. The store opens only when the result comes with the event
		// already marked Used.
		if(GUI.RepeatButton(m_ccAddBtnRect, string.Empty, m_emptyStyle)) {
			if(Event.current.type == EventType.Used) {
				OpenStore();
			}
			else {
				GUI.color = new Color(1.0f, 1.0f, 1.0f, 0.75f);
			}
		}
		// Drawn after the button so any dimming tint applies to it. The colour is then reset so
		// later draws are not dimmed.
		GUI.DrawTexture(m_ccAddBtnRect, m_ccAddBtn);
		GUI.color = Color.white;
		
		// Slot i reads the key "CurrentMission{i+1}", so slot 0 is CurrentMission1. The label
		// shows "name|progress" when a progress string is stored.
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
			
			// The action button sits half an xStep (20 units) right of the mission label and is
			// centred vertically on it. For example, a label at x=-300 with width 400 puts the
			// button at x=120.
			Rect r = new Rect();
			r.width = m_specBtn.width;
			r.height = m_specBtn.height;
			r.x = m_missionTxtRects[i].x + m_missionTxtRects[i].width + xStep*0.5f;
			r.y = m_missionTxtRects[i].y + (m_missionTxtRects[i].height - r.height)/2.0f;
			
			// Only unfinished missions with an action get this button. The lower-cased action
			// selects the behaviour, and an unrecognised action does nothing. "rate" and "like"
			// mark the mission finished at once. "invite" and "share" do so only in their
			// callbacks, and "connect" does so at once only when already logged in.
			if(currFinished == 0 && currAction != string.Empty) {
				if(GUI.RepeatButton(r, string.Empty, m_emptyStyle)) {
					if(Event.current.type == EventType.Used) {
						string actionLower = currAction.ToLower();
						if(actionLower == "settings") {
							SettingsGUI settingsGUI = GameObject.Find("SettingsGUI").GetComponent<SettingsGUI>();
							settingsGUI.m_parentObj = this.gameObject;
							settingsGUI.enabled = true;
							this.enabled = false;
						}
						else if(actionLower == "rate") {
							NativeCallsController.ShowRateUs();
							PlayerPrefs.SetInt(currMission + "_Finished", 1);
						}
						else if(actionLower == "invite") {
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
						else if(actionLower == "connect") {
							if(FB.IsLoggedIn) {
								PlayerPrefs.SetInt(currMission + "_Finished", 1);
							}
							else {
								// Before the SDK is initialised, Init runs first and
								// OnInitComplete carries on to login. Otherwise login starts
								// directly.
								if(!SocialGUI.s_fbInitialized) {
									FB.Init(OnInitComplete, null, SocialGUI.m_fbAppId);
								}
								else {
									List<string> permissions = new List<string>();
									permissions.Add("publish_actions");
									FB.LogInWithPublishPermissions(permissions, LoginCallback);
								}
							}
						}
						else if(actionLower == "like") {
							Application.OpenURL(SocialGUI.s_ogObjUrl);
							PlayerPrefs.SetInt(currMission + "_Finished", 1);
							GameObject.Find("StatsManager").SendMessage("UpdateMissionsIndex");
						}
						else if(actionLower == "share") {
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
					else {
						GUI.color = new Color(1.0f, 1.0f, 1.0f, 0.75f);
					}
				}
				GUI.DrawTexture(r, m_specBtn);
				GUI.Label(r, currAction, m_buttonTxtStyle);
				GUI.color = Color.white;
			}
			
			// The checkbox texture is indexed by the stored _Finished value, so m_checkBoxTxts
			// needs an entry for each value stored, 0 and 1 here. The rect takes that texture's
			// size.
			r.x += r.width + xStep*0.5f;
			r.width = m_checkBoxTxts[currFinished].width;
			r.height = m_checkBoxTxts[currFinished].height;
			GUI.DrawTexture(r, m_checkBoxTxts[currFinished]);
			
			r.x += r.width + xStep*0.5f;
			r.width = m_skipBtn.width;
			r.height = m_skipBtn.height;
			// A finished mission gets no skip hit area, so its skip texture is only drawn dimmed.
			if(currFinished == 1) {
				GUI.color = new Color(1.0f, 1.0f, 1.0f, 0.75f);
			}
			else {
				if(GUI.RepeatButton(r, string.Empty, m_emptyStyle)) {
					if(Event.current.type == EventType.Used) {
						// The skip cost is checked against the coin count read earlier this frame.
						// A successful skip sets both _Finished and _Skipped. Otherwise a native
						// dialog is addressed to this object by name, and its reply comes back
						// through MessageButtonPressed.
						if(coins >= currSkip) {
							PlayerPrefs.SetInt("CoinsCount", coins-currSkip);
							PlayerPrefs.SetInt(currMission + "_Finished", 1);
							PlayerPrefs.SetInt(currMission + "_Skipped", 1);
							GameObject.Find("StatsManager").SendMessage("UpdateMissionsIndex");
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
		
		// Button index picks the action: 0 menu, 1 settings, 2 store on tab 0, 3 restart, 4
		// resume, which also re-enables the parent HUD. m_pauseBtnTxts must be at least as long as
		// m_pauseBtnRects.
		for(int i=0; i<m_pauseBtnRects.Length; i++) {
			if(GUI.RepeatButton(m_pauseBtnRects[i], string.Empty, m_emptyStyle)) {
				if(Event.current.type == EventType.Used) {
					switch(i) {
					case 0:
						GameObject.Find("InputManager").SendMessage("GotoMenu");
						break;
					case 1:
						SettingsGUI settingsGUI = GameObject.Find("SettingsGUI").GetComponent<SettingsGUI>();
						settingsGUI.m_parentObj = this.gameObject;
						settingsGUI.enabled = true;
						this.enabled = false;
						break;
					case 2:
						StoreGUI storeGUI = GameObject.Find("StoreGUI").GetComponent<StoreGUI>();
						GameObject.Find("InputManager").SendMessage("ShowCharsSelector");
						storeGUI.m_parentObj = this.gameObject;
						storeGUI.enabled = true;
						storeGUI.SetActiveTab(0);
						this.enabled = false;
						break;
					case 3:
						GameObject.Find("InputManager").SendMessage("RestartGame");
						break;
					case 4:
						this.enabled = false;
						m_parentHud.enabled = true;
						GameObject.Find("InputManager").SendMessage("ResumeGame");
						break;
					}
				}
				else {
					GUI.color = new Color(1.0f, 1.0f, 1.0f, 0.75f);
				}
			}
			GUI.DrawTexture(m_pauseBtnRects[i], m_pauseBtnTxts[i]);
			GUI.color = Color.white;
		}
	}
	
	/// <summary>
	/// Sets the shared initialised flag. If already logged in, it finishes the first "connect"
	/// mission in slots 1 to 3; otherwise it continues to the publish-permission login.
	/// </summary>
	private void OnInitComplete() {
		SocialGUI.s_fbInitialized = true;
		if(FB.IsLoggedIn) {
			for(int i=1; i<4; i++) {
				string missionId = string.Format("CurrentMission{0}", i);
				string currMission = PlayerPrefs.GetString(missionId, string.Empty);
				string currAction = PlayerPrefs.GetString(currMission + "_Action", string.Empty);
				if(currAction.ToLower() == "connect") {
					PlayerPrefs.SetInt(currMission + "_Finished", 1);
					break;
				}
			}
		} else {
			List<string> permissions = new List<string>();
			permissions.Add("publish_actions");
			FB.LogInWithPublishPermissions(permissions, LoginCallback);
		}
	}
	
	/// <summary>
	/// An error is only logged. On any other result, the first "connect" mission in slots 1 to 3 is
	/// marked finished and the search stops.
	/// </summary>
	private void LoginCallback(ILoginResult result) {
	    if (result.Error != null) {
			Debug.Log("LoginCallback: Error Response:\n" + result.Error);
	    }
	    else {
			for(int i=1; i<4; i++) {
				string missionId = string.Format("CurrentMission{0}", i);
				string currMission = PlayerPrefs.GetString(missionId, string.Empty);
				string currAction = PlayerPrefs.GetString(currMission + "_Action", string.Empty);
				if(currAction.ToLower() == "connect") {
					PlayerPrefs.SetInt(currMission + "_Finished", 1);
					break;
				}
			}
	    }
	}
	
	/// <summary>
	/// Marks the first "invite" mission finished when there is no error. Unlike the share and like
	/// paths, it does not notify StatsManager.
	/// </summary>
	private void AppReqCallback(IAppRequestResult result) {
	    if (result.Error == null) {
			for(int i=1; i<4; i++) {
				string missionId = string.Format("CurrentMission{0}", i);
				string currMission = PlayerPrefs.GetString(missionId, string.Empty);
				string currAction = PlayerPrefs.GetString(currMission + "_Action", string.Empty);
				if(currAction.ToLower() == "invite") {
					PlayerPrefs.SetInt(currMission + "_Finished", 1);
					break;
				}
			}
	    }
	}
	
	/// <summary>
	/// On success this marks the first "share" mission finished and tells StatsManager to update
	/// its missions index.
	/// </summary>
	private void FeedCallback(IShareResult result) {
	    if (result.Error != null) {
			return;
	    }
		
		for(int i=1; i<4; i++) {
			string missionId = string.Format("CurrentMission{0}", i);
			string currMission = PlayerPrefs.GetString(missionId, string.Empty);
			string currAction = PlayerPrefs.GetString(currMission + "_Action", string.Empty);
			if(currAction.ToLower() == "share") {
				PlayerPrefs.SetInt(currMission + "_Finished", 1);
				GameObject.Find("StatsManager").SendMessage("UpdateMissionsIndex");
				break;
			}
		}
	}
	
	/// <summary>
	/// Any reply other than "Yes", such as "No", leaves this screen as it is.
	/// </summary>
	public void MessageButtonPressed(string arg) {
		// Dialog results reach every screen that can ask; only the showing one answers.
		if(arg == "Yes" && enabled) {
			OpenStore();
		}
	}
}
