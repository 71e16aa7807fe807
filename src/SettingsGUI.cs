/*
 * Draws a settings panel with Unity's immediate-mode GUI: two volume sliders and a row of
 * two-state toggle buttons, all saved in PlayerPrefs. Start runs once and turns every authored
 * rect from center-based into top-left coordinates. OnEnable reloads the saved values each time
 * the panel is shown. OnGUI draws the panel every GUI event and writes back any changed slider or
 * toggle. Closing, by button or Escape, re-enables the MissionsGUI or PauseGUI on m_parentObj, or
 * on the main-menu level the menu input and camera, and then disables this component.
 */
using UnityEngine;

public class SettingsGUI : MonoBehaviour
{
    public Texture m_borderTxt;
    public Rect m_borderRect;
    public Texture m_bgTxt;
    public Rect m_bgRect;
    public Texture m_closeBtn;
    public Rect m_closeRect;
    public Texture m_titleTxt;
    public Rect m_titleRect;
    public string[] m_labelTexts;
    public Rect[] m_labelRects;
    public GUIStyle m_labelStyle;
    public GUIStyle m_btnLblStyle;
    public GUIStyle m_btnSelLblStyle;
    public GUIStyle m_sliderStyle;
    public GUIStyle m_thumbStyle;
    public Rect m_musicSlRect;
    public Rect m_sfxSlRect;
    private GUIStyle m_emptyStyle;
    private float m_musicValue = 0.5f;
    private float m_musicOldVal;
    private float m_sfxValue = 0.5f;
    private float m_sfxOldVal;
    public Texture[] m_btnTxts;
    public Rect[] m_btnRects;
    public int[] m_btnStates;
    public string[] m_btnTexts;
    public GameObject m_parentObj;
    void Start()
    {
        // Each rect is shifted back by half its size so its authored x,y become its center; a
        // 200x100 rect at (0,0) becomes (-100,-50), which OnGUI's matrix then centers on screen.
        m_borderRect.x -= m_borderRect.width/2f;
        m_borderRect.y -= m_borderRect.height/2f;
        m_bgRect.x -= m_bgRect.width/2f;
        m_bgRect.y -= m_bgRect.height/2f;
        m_titleRect.x -= m_titleRect.width/2f;
        m_titleRect.y -= m_titleRect.height/2f;
        m_closeRect.x -= m_closeRect.width/2f;
        m_closeRect.y -= m_closeRect.height/2f;
        // The bound comes from m_labelTexts, so m_labelRects must have at least as many entries.
        for (int i = 0; i < m_labelTexts.Length; i++)
        {
            m_labelRects[i].x -= m_labelRects[i].width/2f;
            m_labelRects[i].y -= m_labelRects[i].height/2f;
        }
        m_musicSlRect.x -= m_musicSlRect.width/2;
        m_musicSlRect.y -= m_musicSlRect.height/2;
        m_sfxSlRect.x -= m_sfxSlRect.width/2;
        m_sfxSlRect.y -= m_sfxSlRect.height/2;
        
        for (int i = 0; i < m_btnRects.Length; i++)
        {
            m_btnRects[i].x -= m_btnRects[i].width/2f;
            m_btnRects[i].y -= m_btnRects[i].height/2f;
        }

        // An empty style draws nothing, so every button is an invisible hit area and its texture
        // is drawn separately.
        m_emptyStyle = new GUIStyle();
    }

    void OnEnable()
    {
        // Setting the old values equal to the loaded ones keeps the first OnGUI pass from writing
        // them straight back.
        m_musicOldVal = m_musicValue = PlayerPrefs.GetFloat("MusicVolume", 0.5f);
        m_sfxOldVal = m_sfxValue = PlayerPrefs.GetFloat("SfxVolume", 0.5f);

        // The array is rebuilt on each enable, and indices 0 to 3 are filled, so m_btnRects needs
        // at least four entries.
        m_btnStates = new int[m_btnRects.Length];
        m_btnStates[0] = PlayerPrefs.GetInt("TipsState",1);
        m_btnStates[1] = PlayerPrefs.GetInt("InputMode",1);
        // CameraMode is stored inverted: a saved 1 shows as state 0, and the write in OnGUI
        // inverts it back.
        m_btnStates[2] = 1-PlayerPrefs.GetInt("CameraMode",1);
        m_btnStates[3] = PlayerPrefs.GetInt("FrndsListState",1);
    }

    void OnDisable()
    {
        if (m_parentObj != null)
        {
            // The reference is cleared on disable, so whoever opens the panel next must set
            // m_parentObj again for the parent path to be taken.
            m_parentObj = null;
        }
    }

    void Update()
    {
            
    }

    void OnGUI()
    {
        // The layout is scaled from a reference width of 1136, so a 2272-wide screen gives a scale
        // of 2, and the origin moves to the screen center.
        float scale = Screen.width/1136f;
        GUI.matrix = Matrix4x4.TRS(new Vector3(Screen.width / 2f, Screen.height / 2f), Quaternion.identity, new Vector3(scale, scale, 1));
        GUI.DrawTexture(m_borderRect,m_borderTxt);
        GUI.DrawTexture(m_bgRect,m_bgTxt);
        if (GUI.RepeatButton(m_closeRect, string.Empty, m_emptyStyle))
        {
            // The close action runs only on a Repaint event. For other events of the press, the
            // close texture drawn below is tinted to 75 percent alpha.
            if (Event.current.type == EventType.Repaint)
            {
                if (m_parentObj != null)
                {
                    MissionsGUI msnGui = m_parentObj.GetComponent<MissionsGUI>();
                    if (msnGui != null)
                    {
                        msnGui.enabled = true;
                    }
                    PauseGUI pauseGUI = m_parentObj.GetComponent<PauseGUI>();
                    if (pauseGUI != null)
                    {
                        pauseGUI.enabled = true;
                    }
                    enabled = false;
                }
                else if (Application.loadedLevel == (int)GameConstants.eLEVELS_NUMBER.MAIN_MENU)
                {
                    // This path needs a scene object named MenuObjects holding a MenuInputScript.
                    MenuInputScript menuScript = GameObject.Find("MenuObjects").GetComponent<MenuInputScript>();
                    menuScript.EnableInput();
                    menuScript.m_mainCamera.enabled = true;
                    enabled = false;
                }
            }
            else
            {
                GUI.color = new Color(1f, 1f, 1f, 0.75f);
            }
        }
		else if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (m_parentObj != null)
			{
				MissionsGUI msnGui = m_parentObj.GetComponent<MissionsGUI>();
				if (msnGui != null)
				{
					msnGui.enabled = true;
				}
				PauseGUI pauseGUI = m_parentObj.GetComponent<PauseGUI>();
				if (pauseGUI != null)
				{
					pauseGUI.enabled = true;
				}
				enabled = false;
			}
			else if (Application.loadedLevel == (int)GameConstants.eLEVELS_NUMBER.MAIN_MENU)
			{
				MenuInputScript menuScript = GameObject.Find("MenuObjects").GetComponent<MenuInputScript>();
				menuScript.EnableInput();
				menuScript.m_mainCamera.enabled = true;
				enabled = false;
			}
		}
        GUI.DrawTexture(m_closeRect,m_closeBtn);


        // The colour is reset so that the close tint does not carry over to the rest of the panel.
        GUI.color = Color.white;
        GUI.DrawTexture(m_titleRect, m_titleTxt);
        for (int i = 0; i < m_labelTexts.Length; i++)
        {
            GUI.Label(m_labelRects[i],m_labelTexts[i], m_labelStyle);
        }
        m_musicValue = GUI.HorizontalSlider(m_musicSlRect, m_musicValue, 0f, 1f, m_sliderStyle, m_thumbStyle);
        // The value is saved and sent to Main Camera only when it has changed, and the message
        // carries it as a string.
        if (m_musicValue != m_musicOldVal)
        {
            PlayerPrefs.SetFloat("MusicVolume", m_musicValue);
            m_musicOldVal = m_musicValue;
            GameObject.Find("Main Camera").SendMessage("AdjustMusicVolume",string.Format("{0}",m_musicValue));
        }

        m_sfxValue = GUI.HorizontalSlider(m_sfxSlRect, m_sfxValue, 0f, 1f, m_sliderStyle, m_thumbStyle);
        // The effects volume is only saved, and no message is sent.
        if (m_sfxOldVal != m_sfxValue)
        {
            PlayerPrefs.SetFloat("SfxVolume", m_sfxValue);
            m_sfxOldVal = m_sfxValue;
        }

        for (int i = 0; i < m_btnRects.Length; i++)
        {
            if (GUI.RepeatButton(m_btnRects[i], string.Empty, m_emptyStyle))
            {
                if (Event.current.type == EventType.Used)
                {
                    // The toggle flips only when the event is Used; otherwise the button is
                    // tinted.
                    m_btnStates[i] = 1 - m_btnStates[i];
                    // Index 0 keeps the TipsState key, and index 2 is written inverted to match
                    // OnEnable.
                    string key = "TipsState";
                    switch (i)
                    {
                        case 1:
                            key = "InputMode";
                            break;
                        case 2:
                            key = "CameraMode";
                            break;
                        case 3:
                            key = "FrndsListState";
                            break;
                    }
                    PlayerPrefs.SetInt(key,(i == 2)? 1-m_btnStates[i] : m_btnStates[i]);
            }
                else
                {
                    GUI.color = new Color(1f, 1f, 1f, 0.75f);
                }
            }
            // The state selects the texture, so m_btnTxts needs entries 0 and 1.
            GUI.DrawTexture(m_btnRects[i],m_btnTxts[m_btnStates[i]]);
            // The button is split into halves showing texts 2i and 2i+1, so button 1 uses texts 2
            // and 3. State 0 gives the selected style to the right half, and state 1 gives it to
            // the left.
            Rect r = new Rect(m_btnRects[i]);
            r.width /= 2f;
            GUI.Label(r, m_btnTexts[2*i], (m_btnStates[i] == 0) ? m_btnLblStyle : m_btnSelLblStyle);
            Rect r2 = new Rect(m_btnRects[i]);
            r2.width /= 2f;
            r2.x += r2.width;
            GUI.Label(r2, m_btnTexts[2*i+1], (m_btnStates[i] == 0) ? m_btnSelLblStyle : m_btnLblStyle);
            // The colour is reset so one button's tint does not reach the next.
            GUI.color = Color.white;

        }
    }
}
