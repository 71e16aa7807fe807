/*
 * Draws the in-game HUD each frame with Unity's immediate-mode GUI: a pause button, an optional
 * headstart button, a rewind button with a count badge, score, multiplier and coin labels, and
 * skip and rewarded-video buttons while ShowSkip is set. Rewind and headstart counts live in
 * PlayerPrefs, so they are shared by key with other code. Actions reach the character, input
 * manager and pause GUI through SendMessage or by enabling components. Start has to run before
 * OnGUI or the ShowSkip setter, because it finds the character and the ads controller and
 * re-centres the rects. This class only displays m_currScore, m_currCoins and m_currMulti and
 * never changes them.
 */
using UnityEngine;

public class IngameHUD : MonoBehaviour {
	
	public Texture m_pauseTxt;
	public Texture[] m_rewindTxts;
	public Texture m_rewindBadgeTxt;
	public Texture m_headstartTxt;
	
	public int m_borderOffset;
	
	public GUIStyle m_scoreStyle;
	public GUIStyle m_multiStyle;
	
	public Texture m_coinTxt;
	public Texture m_lblBckgr;
	
	public int m_currScore;
	public int m_currCoins;
	public int m_currMulti;
	public int m_currRewindCount;
	
	/// <summary>
	/// The widest score and coin background rects drawn so far. They only ever grow, so a
	/// background does not shrink when the number gets shorter.
	/// </summary>
	private Rect m_oldScoreRc;
	private Rect m_oldCoinsRc;
	
	private bool m_headStartVisible;
	private GameObject m_currChar;
	private GUIStyle m_emptyStyle;
	
	/// <summary>
	/// Picks rewind texture 0 (usable) or 1 (greyed). It is cleared after one rewind unless
	/// RemoveRewind is unlocked, and ActivateRewind sets it again.
	/// </summary>
	private bool m_rewindActive = true;
	public GUIStyle m_rewindCountStyle;
	
	private bool m_rewindPressed;
	
	public Rect m_skipBtnRect;
	public Texture m_skipBtn;
	
	public Rect m_rewindHintRect;
	public Texture m_rewindHint;
	
	public Rect m_watchHintRect;
	public Texture m_watchHint;
	public Texture m_watchBtn;
	
	private bool m_showSkip;
	private bool m_videoAvailable;
	
	private Telrolin.External.AdsController adsController;

	void Start () {
		m_currChar = GameObject.Find("Character");
		
		m_oldScoreRc = new Rect();
		m_oldCoinsRc = new Rect();
		
		m_headStartVisible = (PlayerPrefs.GetInt("HeadstartCount", 0) != 0);
		
		m_emptyStyle = new GUIStyle();
		
		m_currRewindCount = PlayerPrefs.GetInt("RewindCount", 0);
		
		m_rewindActive = true;
		m_rewindPressed = false;
		
		// Turns the inspector x/y of each rect from a centre point into a top-left corner. These
		// rects are drawn later under a matrix centred on the screen, so they are offsets from the
		// screen centre in 1136-wide units.
		m_skipBtnRect.x -= m_skipBtnRect.width/2.0f;
		m_skipBtnRect.y -= m_skipBtnRect.height/2.0f;
		
		m_rewindHintRect.x -= m_rewindHintRect.width/2.0f;
		m_rewindHintRect.y -= m_rewindHintRect.height/2.0f;	

		m_watchHintRect.x -= m_watchHintRect.width/2.0f;
		m_watchHintRect.y -= m_watchHintRect.height/2.0f;	

		m_showSkip = false;	
		m_videoAvailable = false;
		
		adsController = GameObject.Find("AdsController").GetComponent<Telrolin.External.AdsController>();
	}
	
	/// <summary>
	/// Hides the headstart button without spending a headstart.
	/// </summary>
	void DeactivateHeadstart() {
		m_headStartVisible = false;		
	}
	
	void ActivateRewind() {
		m_rewindActive = true;		
	}

	void OnGUI() {
		// The layout is designed for a screen 1136 pixels wide. On a 568-wide screen s is 0.5, so
		// an m_borderOffset of 20 becomes 10.
		float s = Screen.width/1136.0f;
		
		float borderOffset = (int)(s*m_borderOffset);
		
		Rect rc = new Rect(borderOffset,borderOffset,m_pauseTxt.width*s,m_pauseTxt.height*s);
		
		// RepeatButton returns true while the button is held. The action fires only when the
		// current event has type Used; on other events the texture is just drawn at 75% alpha.
		if(GUI.RepeatButton(rc,string.Empty,m_emptyStyle))
		{
			if(Event.current.type == EventType.Used)
			{
				// Disabling this component stops its OnGUI. PauseGUI is given this HUD through
				// m_parentHud.
				this.enabled = false;
				PauseGUI pauseGui = (PauseGUI)GameObject.Find("PauseGUI").GetComponent(typeof(PauseGUI));
				pauseGui.enabled = true;
				pauseGui.m_parentHud = this;
				GameObject.Find("InputManager").SendMessage("PauseGame");
			}
			else
			{
				GUI.color = new Color(1,1,1,.75f);
			}
		}
		else
		if(Input.GetKeyDown(KeyCode.Escape))
		{		
			this.enabled = false;
			PauseGUI pauseGui = (PauseGUI)GameObject.Find("PauseGUI").GetComponent(typeof(PauseGUI));
			pauseGui.enabled = true;
			pauseGui.m_parentHud = this;
			GameObject.Find("InputManager").SendMessage("PauseGame");	
		}
		
		GUI.DrawTexture(rc,m_pauseTxt);		
		GUI.color = Color.white;
		
		if(m_headStartVisible)
		{
			Rect rcHeadstart = new Rect( borderOffset,
													  Screen.height/2.0f - m_headstartTxt.height * s/2, 
													  m_headstartTxt.width * s,
													  m_headstartTxt.height * s);
		
			if(GUI.RepeatButton(rcHeadstart,string.Empty,m_emptyStyle))
			{
				if(Event.current.type == EventType.Used)
				{
					m_headStartVisible = false;
					
					// Spends one headstart. The button stays hidden for the rest of the run even
					// if charges remain.
					PlayerPrefs.SetInt("HeadstartCount",PlayerPrefs.GetInt("HeadstartCount",0)-1);
					
					m_currChar.SendMessage("ActivateHeadstart");
				}
				else
				{
					GUI.color = new Color(1,1,1,.75f);	
				}
			}
			
			GUI.DrawTexture(rcHeadstart,m_headstartTxt);					
			GUI.color = Color.white;
		}	
		
		// Rewind button in the bottom-left corner, sized from the first rewind texture.
		Rect rc3 = new Rect( borderOffset,
												  Screen.height-borderOffset - m_rewindTxts[0].height * s, 
												  m_rewindTxts[0].width * s,
												  m_rewindTxts[0].height * s);
	
		
		if(GUI.RepeatButton(rc3,string.Empty,m_emptyStyle))
		{
			// A Used event ends a rewind that is already running, whatever the count.
			if(Event.current.type == EventType.Used)
			{
				m_rewindPressed = false;
				m_currChar.SendMessage("StopRewind");
			}
			else		
			if(PlayerPrefs.GetInt("RewindCount",0) != 0)		
			{		
				GUI.color = new Color(1,1,1,.75f);
				
				// m_rewindPressed makes a hold spend one rewind, not one per OnGUI call; releasing
				// the button clears it. A greyed-out button starts none.
				if(!m_rewindPressed && m_rewindActive)
				{
					m_currRewindCount = PlayerPrefs.GetInt("RewindCount",0);
					
					// Only decrements when above zero, so the stored count never goes below zero
					// here.
					if(m_currRewindCount != 0)
					{
						m_currRewindCount--;
					
						PlayerPrefs.SetInt("RewindCount",m_currRewindCount);
					}
					
					m_currChar.SendMessage("StartRewind");
					
					m_rewindPressed = true;
					
					// Without the RemoveRewind unlock, one rewind greys the button until
					// ActivateRewind is called.
					if(PlayerPrefs.GetInt("RemoveRewind",0) == 0) // not unlocked remove rewind?
					{					
						m_rewindActive = false;
					}
				}
			}
		}
		else
		if(m_rewindPressed && m_rewindActive)
		{
			m_rewindPressed = false;	
		}
		
		int arrIdx = m_rewindActive ? 0 : 1;
		
		GUI.DrawTexture(rc3,m_rewindTxts[arrIdx]);	
		GUI.color = Color.white;
		
		// Places the count badge on the button's top-right edge. For example, with s=1, a 100-wide
		// button, border 20 and a 40-wide badge, x moves right by 100-20-20=60.
		rc3.width = m_rewindBadgeTxt.width * s;
		rc3.height = m_rewindBadgeTxt.height * s;
		rc3.x += m_rewindTxts[0].width * s - borderOffset - rc3.width/2.0f;		
		rc3.y -= borderOffset/2.0f;
		
		GUI.DrawTexture(rc3,m_rewindBadgeTxt);
		
		m_rewindCountStyle.fontSize = (int)(16.0f*s);
		
		// Read again each frame so a change made elsewhere shows at once.
		m_currRewindCount = PlayerPrefs.GetInt("RewindCount",0);
		
		GUI.Label(rc3,string.Format("{0}",m_currRewindCount),m_rewindCountStyle);
		
		
		m_scoreStyle.fontSize = (int)(35.0f*s);
		
		string szTxt = string.Format("{0}",m_currScore);
		Vector2 sz = m_scoreStyle.CalcSize(new GUIContent(szTxt));
		rc = new Rect();		
		rc.width = sz.x;
		rc.height = sz.y;
		// Right-aligns the score with a margin of two border offsets. The background below is
		// padded by one border on each side.
		rc.x = Screen.width - rc.width - 2*borderOffset;
		rc.y = 2*borderOffset;
		
		Rect rc2 = new Rect(rc);
		
		rc2.width += 2 * borderOffset;
		rc2.height += borderOffset/2.0f;		
		rc2.x -= borderOffset;		
		rc2.y -= borderOffset/2.0f;

		if(rc2.width > m_oldScoreRc.width)
		{
			m_oldScoreRc = rc2;		
		}
		
		GUI.DrawTexture(m_oldScoreRc, m_lblBckgr);
		
		GUI.Label(rc,szTxt,m_scoreStyle);
		
		m_multiStyle.fontSize = (int)(35.0f*s);	
		
		string szMulti = string.Format("{0}X",m_currMulti);
		sz  = m_multiStyle.CalcSize(new GUIContent( szMulti));
		rc3 = new Rect();
		// Sits left of the remembered score background with a gap of four borders, so the
		// multiplier does not move when the score shrinks.
		rc3.x = m_oldScoreRc.x - sz.x - 4 * borderOffset;
		rc3.y = rc.y;
		rc3.width = sz.x;
		rc3.height = sz.y;
		
		rc2 = new Rect(rc3);
		
		rc2.width += 2 * borderOffset;
		rc2.height += borderOffset/2.0f;		
		rc2.x -= borderOffset;		
		rc2.y -= borderOffset/2.0f;
		
		GUI.DrawTexture(rc2,m_lblBckgr);	
		
		GUI.Label(rc3,szMulti,m_multiStyle);
		
		szTxt = string.Format("{0}",m_currCoins);
		sz = m_scoreStyle.CalcSize(new GUIContent(szTxt));
		rc.width = sz.x;
		rc.height = sz.y;
		rc.x = Screen.width - rc.width - 2*borderOffset;
		// Puts the coin row one text height plus two borders below the score row.
		rc.y += rc.height + 2*borderOffset;
		
		rc2 = new Rect(rc);
		
		rc2.width += 2 * borderOffset;
		rc2.height += borderOffset/2.0f;		
		rc2.x -= borderOffset;		
		rc2.y -= borderOffset/2.0f; 

		if(rc2.width > m_oldCoinsRc.width)
		{
			m_oldCoinsRc = rc2;
		}
		
		GUI.DrawTexture(m_oldCoinsRc, m_lblBckgr);

		GUI.Label(rc,szTxt,m_scoreStyle);

		rc2 = new Rect(m_oldCoinsRc);
		
		// Coin icon placed left of the coin background, one border away.
		rc2.x -= borderOffset + m_coinTxt.width * s;
		rc2.width = m_coinTxt.width * s;
		rc2.height = m_coinTxt.height * s;
		
		GUI.DrawTexture(rc2,m_coinTxt);
		
		// The skip block changes GUI.matrix. Restoring it afterwards keeps the scaling from
		// leaking into later GUI drawing.
		Matrix4x4 savedMatrix = GUI.matrix;
		
		if(m_showSkip)
		{
			if(m_videoAvailable)
			{
				Rect rc5 =	new Rect(Screen.width-borderOffset-m_watchBtn.width * s,
													Screen.height-borderOffset-m_watchBtn.height * s,
													m_watchBtn.width * s,
													m_watchBtn.height * s);
													
				if(GUI.RepeatButton(rc5,string.Empty,m_emptyStyle))
				{
					if(Event.current.type == EventType.Used)
					{			
						// The watch button hides the pause timer, plays the rewarded video, hides
						// both offers, clears NewGameStarted and stores 1 as
						// AwardedVideoCalledFrom.
						m_currChar.GetComponent<CharacterScript>().m_inpManager.m_pauseTimerTxt.SetActive(false);
						GameObject.Find("AdsController").GetComponent<Telrolin.External.AdsController>().ShowAwardedVideo();				
						m_showSkip = false;
						
						m_videoAvailable = false;
		
						PlayerPrefs.SetInt("NewGameStarted",0);
		
						PlayerPrefs.SetInt("AwardedVideoCalledFrom",1);
					}
					else
					{
						GUI.color = new Color(1,1,1,.75f);	
					}
				}
				
				GUI.DrawTexture(rc5,m_watchBtn);
			}
				
			// Scales by s around the screen centre, so the inspector rects keep their size and
			// place relative to the centre on any width.
			GUI.matrix = Matrix4x4.TRS( new Vector3(Screen.width/2.0f,Screen.height/2.0f),
																Quaternion.identity,
																new Vector3(s,s,1));
			
			if(GUI.RepeatButton(m_skipBtnRect,string.Empty,m_emptyStyle))
			{
				if(Event.current.type == EventType.Used)
				{
					m_currChar.SendMessage("SkipDeathTimer", string.Empty);			
					m_showSkip = false;
				}
				else
				{
					GUI.color = new Color(1,1,1,.75f);	
				}
			}
			
			GUI.DrawTexture(m_skipBtnRect,m_skipBtn);		
			GUI.color = Color.white;

			GUI.DrawTexture(m_rewindHintRect,m_rewindHint);			
		
			if(m_videoAvailable)
			{
				GUI.DrawTexture(m_watchHintRect,m_watchHint);
			}
			
			GUI.matrix = savedMatrix;
		}
	}
	
	public bool  ShowSkip 
	{
		get { return m_showSkip;}
		// The video offer shows only when the ads controller has a video, value is true and
		// NewGameStarted is 1. Setting false always clears it.
		set { m_videoAvailable = adsController.AwardedVideoIsAvailable() && value && PlayerPrefs.GetInt("NewGameStarted",0) == 1; m_showSkip = value;}
	}
}
