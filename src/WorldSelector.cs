/*
 * Draws a world-selection menu with immediate-mode GUI on an 1136-wide virtual canvas centred on
 * the screen. Choosing an unlocked world or the last button, or pressing Escape, sends a message
 * to MenuObjects and disables this component, which also stops its OnGUI.
 */
using UnityEngine;

public class WorldSelector : MonoBehaviour {

	public Texture m_bgTexture;
	public Rect m_bgRect;

	public Texture m_titleTexture;
	public Rect m_titleRect;

	public Texture[] m_btnTextures;
	public Texture[] m_lockBtnTextures;

	public Rect[] m_btnRects;

	GUIStyle m_emptyStyle;
	
	void Start () {
		// Rects are authored by their centre; subtracting half the size gives the top-left corner
		// that GUI expects, so x 0 with width 200 becomes -100.
		m_bgRect.x		-= m_bgRect.width / 2;
		m_bgRect.y		-= m_bgRect.height / 2;

		m_titleRect.x	-= m_titleRect.width / 2;
		m_titleRect.y	-= m_titleRect.height / 2;

		for( int i = 0; i < m_btnRects.Length; i++)
		{
			m_btnRects[i].x -= m_btnRects[i].width / 2;
			m_btnRects[i].y -= m_btnRects[i].height / 2;
		}

		m_emptyStyle = new GUIStyle();
	}

	void OnGUI()
	{
		// For a 568-pixel-wide screen the scale is 0.5, and the origin is the screen centre,
		// matching the centred rects.
		float scale = Screen.width / 1136f;
		GUI.matrix = Matrix4x4.TRS(new Vector3(Screen.width/2f, Screen.height/2f,0), Quaternion.identity,
		                           new Vector3(scale, scale,1));
		GUI.DrawTexture( m_bgRect, m_bgTexture );
		GUI.DrawTexture( m_titleRect, m_titleTexture );

		for( int i = 0; i < m_btnRects.Length; i++)
		{
			// && binds tighter than ||, so only button 1 or button 2 can be locked, each by its
			// own preference being 0.
			bool isLocked = i == 1 && PlayerPrefs.GetInt( "FrozenUnlocked", 0 ) == 0 ||
								i == 2 && PlayerPrefs.GetInt( "SunsetUnlocked", 0 ) == 0;
			if( isLocked == false && GUI.RepeatButton( m_btnRects[i], string.Empty, m_emptyStyle ) )
			{
				GUI.color = new Color( 1, 1, 1, 0.75f );
				if( Event.current.type == EventType.Used )
				{
					// Every button except the last picks a world: index 1 is Frozen, 2 is Sunset
					// and the rest are Main.
					if( i < m_btnRects.Length - 1 )
					{
						enabled = false;
						string worldName = "MainScene";
						if( i == 1 )
							worldName = "FrozenScene";
						else if( i == 2 )
							worldName = "SunsetScene";

						GameObject.Find("MenuObjects").SendMessage( "SelectWorld", worldName );
					}
					else
					{
						GameObject.Find("MenuObjects").SendMessage( "EnableInput" );

						enabled = false;
					}
				}
			}

			Texture curTexture = isLocked ? m_lockBtnTextures[i] : m_btnTextures[i];
			GUI.DrawTexture( m_btnRects[i], curTexture );
			GUI.color = new Color( 1, 1, 1, 1 );
		}
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			GameObject.Find("MenuObjects").SendMessage( "EnableInput" );
			enabled = false;
		}
	}
}
