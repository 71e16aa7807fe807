/*
 * Drives the game-over screen: it records the best local score, submits it, and shows a scrollable
 * friends' leaderboard from the Facebook Graph API, with share, leaderboard, pause-menu and
 * missions buttons drawn in immediate-mode GUI. Each enable clears the list and starts a chain:
 * SDK init if needed, then UpdateScore posts the score, UpdateScoreCallback requests the app's
 * scores, and ScoresCallback builds m_highscoreUsers and starts one AssignImage coroutine per row
 * to swap in profile pictures. Start converts the layout rects from centre-based to top-left
 * coordinates once, which OnGUI relies on because its matrix puts the origin at the screen centre.
 * The store and missions buttons hand control over by enabling those screens and disabling this
 * component.
 */
using UnityEngine;
using Facebook.Unity;
using Facebook.MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using Telrolin.External;

public class GameoverGUI : MonoBehaviour 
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
	public Texture m_fbJoinTxt;
	public Rect m_fbJoinRect;
	public Texture	m_playJoinTxt;
	public Rect m_playJoinRect;
	/// <summary>
	/// Style with no background or text, so each GUI button is an invisible hit area and the
	/// texture drawn right after it supplies the look.
	/// </summary>
	private GUIStyle m_emptyStyle;
	
	public Texture m_defaultUserImg;
	public Texture m_separatorImg;
	/// <summary>
	/// Rows of the friends' list in rank order; while it is null or empty, OnGUI shows the loading
	/// label and Update ignores touches.
	/// </summary>
	public SocialGUI.HighscoreUser[] m_highscoreUsers;
	public GUIStyle m_nameStyle;
	public GUIStyle m_scoreStyle;
	public GUIStyle m_rankStyle;
	
	/// <summary>
	/// Scroll viewport, centred in Start like the other rects; m_usersScViewRect is its content
	/// area, whose height OnGUI sets from the row count.
	/// </summary>
	public Rect m_usersScRect;
	public Rect m_usersScViewRect;
	/// <summary>
	/// Scroll offset shared by touch dragging in Update and the scroll view in OnGUI; OnEnable
	/// resets it to zero.
	/// </summary>
	private Vector2 m_usersPos;
	
	/// <summary>
	/// Pause buttons by index: 0 goes to the menu, 1 opens the store, 2 restarts; m_pauseBtnTxts
	/// needs an entry for each rect.
	/// </summary>
	public Rect[] m_pauseBtnRects;
	public Texture[] m_pauseBtnTxts;
	
	public Rect m_missionsBtnRect;
	public Texture m_missionsBtn;
	
	/// <summary>
	/// Runs after FB.Init from OnEnable; setting the shared flag lets later enables skip init and
	/// go straight to UpdateScore.
	/// </summary>
	private void OnInitComplete()
	{
			SocialGUI.s_fbInitialized = true;
			UpdateScore();
	}
	
	/// <summary>
	/// A successful login posts the score and fetches the list through UpdateScore; on error
	/// nothing is retried.
	/// </summary>
	private void LoginCallback(ILoginResult result)
	{
			if (result.Error != null)
			{
					Debug.Log("LoginCallback: Error Response:\n" + result.Error);
			}
			else
			{
					UpdateScore();
			}
	}
	
	private void ScoresCallback(IGraphResult result)
  {
      if (result.Error != null)
      {
          Debug.LogError(result.Error);
          return;
      }
      
			// Expects a JSON object whose data array holds entries with a user object carrying id
			// and name, plus a numeric score.
			Dictionary<string, object> dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
			object data = 0;

			if (dict.TryGetValue("data", out data)) 
			{
					List<object> dl = data as List<object>;
					
					// An empty data array leaves m_highscoreUsers as it was, so after OnEnable
					// cleared it the loading label stays up.
					if (dl.Count > 0)
					{	
							SocialGUI.HighscoreUser[] tempHSUsers = new SocialGUI.HighscoreUser[dl.Count];
							
							int i;
							// keptCount counts the kept entries so the final array can be sized exactly.
							// For example, scores 120, 0 and 45 give keptCount = 2.
							int keptCount = 0;
							for (i = 0; i < tempHSUsers.Length; i++)
							{
									Dictionary<string, object> dict_i = dl[i] as Dictionary<string, object>;
									
									object user;
									dict_i.TryGetValue("user", out user);
								
									object uid;
									( user as Dictionary<string, object> ).TryGetValue ("id", out uid);	

									object fn;
								 	( user as Dictionary<string, object> ).TryGetValue ("name", out fn);
							
									
									object score;
									dict_i.TryGetValue("score", out score);
									
									if ((long)score > 0)
									{
											// Each kept row starts with the default picture until
											// AssignImage replaces it.
											tempHSUsers[i] = new SocialGUI.HighscoreUser();
											tempHSUsers[i].UserId = uid as string;
											tempHSUsers[i].Name = fn as string;
											tempHSUsers[i].Score = (long)score;
											tempHSUsers[i].Image = m_defaultUserImg;
											keptCount++;
									}
									else
									{
											tempHSUsers[i] = null;
									}
							}
						
							// Second pass packs the kept entries into a dense array. packedIndex is the
							// index in that packed array, so each picture coroutine writes to the
							// row it belongs to. It does not use the index from the raw response.
							int packedIndex = 0;
							m_highscoreUsers = new SocialGUI.HighscoreUser[keptCount];
							for (i = 0; i < tempHSUsers.Length; i++)
							{
									if ( tempHSUsers[i] != null )
									{
											m_highscoreUsers[packedIndex] = new SocialGUI.HighscoreUser(tempHSUsers[i].UserId, tempHSUsers[i].Name, tempHSUsers[i].Score, tempHSUsers[i].Image);
											string url = "http://graph.facebook.com/" + tempHSUsers[i].UserId + "/picture?type=small";
											AssignImageArg arg = new AssignImageArg(url, packedIndex);
											// The string form of StartCoroutine passes arg as the
											// single parameter of AssignImage.
											StartCoroutine("AssignImage", arg);
											packedIndex++;
									}
							}
					}
			}
	}
	
	/// <summary>
	/// Bundles the picture URL and row index into the one argument the coroutine takes; the default
	/// constructor's index of -1 makes AssignImage do nothing.
	/// </summary>
	private class AssignImageArg
	{
			public string url;
			public int index;
			
			public AssignImageArg()
			{
					url = string.Empty;
					index = -1;
			}
			
			public AssignImageArg(string s, int i)
			{
					url = s;
					index = i;
			}
	}
	
	private IEnumerator	AssignImage(AssignImageArg arg)
	{
			if (arg.index >= 0)
			{
					// The list reference is captured before the download yields so it can be
					// compared once the download finishes.
					SocialGUI.HighscoreUser[] users = m_highscoreUsers;
					WWW www = new WWW(arg.url);
					yield return www;
					
					// Kept only while its list is still the one shown.
					if (www.texture != null && users == m_highscoreUsers)
					{
							m_highscoreUsers[arg.index].Image = www.texture;
					}
					// Disposed whether or not the texture was used.
					www.Dispose();
			}
	}
	
	/// <summary>
	/// The list is requested even when the score post failed, so the screen still fills with the
	/// scores already stored.
	/// </summary>
	private void UpdateScoreCallback(IGraphResult result)
	{
			if (result.Error != null)
			{
					Debug.Log("Score submit failed!");
			}
			
			FB.API(String.Format("/{0}/scores", SocialGUI.m_fbAppId), HttpMethod.GET, ScoresCallback);
	}
	
	void Start () 
	{
			// Rects are authored by their centre; subtracting half the size gives the top-left
			// corner, e.g. x 0 with width 200 becomes x -100. Start runs once per component, so
			// re-enabling the screen does not shift them again.
			m_borderRect.x -= m_borderRect.width / 2;
			m_borderRect.y -= m_borderRect.height / 2;
			m_bgRect.x -= m_bgRect.width / 2;
			m_bgRect.y -= m_bgRect.height / 2;
			m_titleRect.x -= m_titleRect.width / 2;
			m_titleRect.y -= m_titleRect.height / 2;
			m_closeRect.x -= m_closeRect.width / 2;
			m_closeRect.y -= m_closeRect.height / 2;
		    m_scrollBgRect.x -= m_scrollBgRect.width / 2;
		    m_scrollBgRect.y -= m_scrollBgRect.height / 2;
		    m_fbBtnRect.x -= m_fbBtnRect.width / 2;
		    m_fbBtnRect.y -= m_fbBtnRect.height / 2;
            m_gcBtnRect.x -= m_gcBtnRect.width / 2;
            m_gcBtnRect.y -= m_gcBtnRect.height / 2;
		    m_fbJoinRect.x -= m_fbJoinRect.width / 2;
		    m_fbJoinRect.y -= m_fbJoinRect.height / 2;
		    m_playJoinRect.x -= m_playJoinRect.width / 2;
		    m_playJoinRect.y -= m_playJoinRect.height / 2;
		    for (int i = 0; i < m_typeBtnRects.Length; i++)
		    {
		        m_typeBtnRects[i].x -= m_typeBtnRects[i].width / 2;
		        m_typeBtnRects[i].y -= m_typeBtnRects[i].height / 2;
		    }
			m_emptyStyle = new GUIStyle();
			
		    m_selectedTab = 0;
		        
	        for (int i = 0; i < m_pauseBtnRects.Length; i++)
	        {
	            m_pauseBtnRects[i].x -= m_pauseBtnRects[i].width / 2;
	            m_pauseBtnRects[i].y -= m_pauseBtnRects[i].height / 2;
	        }
	        
	        m_missionsBtnRect.x -= m_missionsBtnRect.width / 2;
	        m_missionsBtnRect.y -= m_missionsBtnRect.height / 2;
	        
	        m_usersScRect.x -= m_usersScRect.width / 2;
	        m_usersScRect.y -= m_usersScRect.height / 2;
	  
	        // ShowAd runs once, one second after this component first starts.
	        Invoke("ShowAd", 1.0f);
	}
	
	private void UpdateScore()
	{
	    // Keeps the higher of the last run's score and the stored best: with Score 150 and
	    // Old_Score 120 the best becomes 150 and 150 is submitted; with Score 100 the stored 120
	    // is submitted.
	    int score = PlayerPrefs.GetInt("Score", 0);
        int l_bestScore = PlayerPrefs.GetInt("Old_Score", 0);
        int finalScore = l_bestScore;
        
        if (score > l_bestScore)
        {
            PlayerPrefs.SetInt("Old_Score", score);
            finalScore = score;
        }
        
        GameObject.Find("SocialController").GetComponent<SocialController>().SubmitScore(finalScore);

        if (FB.IsLoggedIn)
        {
            var parameters = new Dictionary<String, String>();
            parameters.Add("score", finalScore.ToString());
            // Its callback then fetches the scores list, so the list only loads while logged in.
            FB.API("/me/scores", Facebook.Unity.HttpMethod.POST, UpdateScoreCallback, parameters);
        }
	}

    void OnEnable()
    {
        // Clearing the list makes OnGUI show the loading label until ScoresCallback delivers fresh
        // rows.
        if (m_highscoreUsers != null)
            m_highscoreUsers = null;
            
        if (!SocialGUI.s_fbInitialized)
            FB.Init(OnInitComplete, null, null);
        else
            UpdateScore();

        m_usersPos = Vector2.zero;
    }

	private void ShowAd()
    {
	  if (PlayerPrefs.GetInt("NoAds", 0) == 1)
	  {
	      return;
	  }
  	  
  	  // The interstitial shows only when the flag is 0, and the flag is then reset to 0, so a set
  	  // flag skips just this one showing.
  	  if (PlayerPrefs.GetInt("AwardedVideoPlayed") == 0)
  	  {
    	    GameObject.Find("AdsController").GetComponent<AdsController>().ShowInterstatialAd();
	  }
  	  
  	  PlayerPrefs.SetInt("AwardedVideoPlayed", 0);
	}
	
	void Update() 
	{
	    // Dragging the first finger scrolls the list by the drag delta times 100 times the frame
	    // time, e.g. a 5-unit drag in a 0.02 s frame adds 10 to the offset.
	    if ( (Input.touchCount > 0) && (m_highscoreUsers != null) && (m_highscoreUsers.Length > 0) )
		{
			Touch finger = Input.touches[0];
			m_usersPos.y += ( finger.deltaPosition.y * 100 ) * Time.deltaTime;
		}
	}
	
	void OnGUI()
	{
	    // Rects are in a 1136-wide reference space centred on the screen: on a 2272-pixel-wide
	    // screen sf is 2, so a rect at x -100 lands 200 pixels left of centre.
	    float sf = Screen.width / 1136f;
	    GUI.matrix = Matrix4x4.TRS(new Vector3(Screen.width / 2f, Screen.height / 2f, 0), Quaternion.identity, new Vector3(sf, sf, 1));

        GUI.DrawTexture(m_borderRect, m_borderTxt);
        GUI.DrawTexture(m_bgRect, m_bgTxt);

	    GUI.DrawTexture(m_scrollBgRect, m_scrollBg);
	   
		// RepeatButton returns true while held; the input event it consumes reads as Used and
		// triggers the action, while the Repaint pass takes the else branch and dims the texture
		// drawn next to 75% alpha until the colour is reset to white.
		if ( GUI.RepeatButton(m_fbBtnRect, string.Empty, m_emptyStyle) )
		{
				if (Event.current.type == EventType.Used)
				{
						// Sharing needs a login; the message quotes the stored best score.
						if (FB.IsLoggedIn)
						FB.FeedShare(string.Empty, new Uri(SocialGUI.s_ogObjUrl), string.Format("I have scored {0} points!", PlayerPrefs.GetInt("Old_Score", 0)), string.Empty, string.Empty, null, string.Empty, FeedCallback);
				}
				else
				{
						GUI.color = new Color(1, 1, 1, 0.75f);
				}
	    }
	
	    GUI.DrawTexture(m_fbBtnRect, m_fbBtn);
        GUI.color = Color.white;
        
            if ( GUI.RepeatButton(m_gcBtnRect, string.Empty, m_emptyStyle) )
            {
                    if (Event.current.type == EventType.Used)
                    {
                            var gsc = GameObject.Find("SocialController").GetComponent<SocialController>();
                            
                            // An unauthenticated player signs in first; on success the score is
                            // resubmitted before the leaderboard opens, and on failure nothing
                            // happens.
                            if (Social.localUser.authenticated)
                            {
                                    gsc.OpenLeaderboardNativeUi();
                            }
                            else
                            {
                                    Social.localUser.Authenticate((success) =>
                                    {
                                            if (!success)
                                                return;
                                                
                                            UpdateScore();
                                            gsc.OpenLeaderboardNativeUi();
                                    });
                            }
                    }
                    else
                    {
                            GUI.color = new Color(1, 1, 1, 0.75f);
                    }
            }
	    
            GUI.DrawTexture(m_gcBtnRect, m_gcBtn);
            GUI.color = Color.white;
        
        // The list shows only when logged in and FrndsListState is 1, its default; logged in with
        // another value, neither the list nor the join button is drawn.
        if (FB.IsLoggedIn && PlayerPrefs.GetInt("FrndsListState", 1) == 1)
		{
				if (m_highscoreUsers != null && m_highscoreUsers.Length > 0)
				{
						// This clears the scrollbar textures on the shared GUI skin, hiding the
						// scrollbar for every control that uses that skin.
						GUI.skin.verticalScrollbar.normal.background = null;
						GUI.skin.verticalScrollbarThumb.normal.background = null;
						float height = 60;
						float margins = 10;
						// Each row is 80 units tall, 60 plus a 10 margin above and below, so the
						// content height is 80 per user.
						float highscoreHeight = height + 2 * margins;
						m_usersScViewRect.height = m_highscoreUsers.Length * highscoreHeight;
						m_usersPos = GUI.BeginScrollView(m_usersScRect, m_usersPos, m_usersScViewRect);
						
						for (int i = 0; i < m_highscoreUsers.Length; i++)
						{
								// Columns in a row: rank at x 20, picture at 90, name at 170 with
								// width 330, score from 520 to the view's right edge; row 2 starts
								// at y 170.
								Rect rect = new Rect(2 * margins, i * highscoreHeight + margins, height, height);

								GUI.Label(rect, string.Format("{0}", i + 1), m_rankStyle);

								rect.x += height + margins;
								GUI.DrawTexture(rect, m_highscoreUsers[i].Image);

								rect.x += height + 2 * margins;
								rect.width = 330;
								GUI.Label(rect, m_highscoreUsers[i].Name, m_nameStyle);

								rect.x += rect.width + 2 * margins;
								rect.width = m_usersScViewRect.width - rect.x;
								GUI.Label(rect, string.Format("{0}", m_highscoreUsers[i].Score), m_scoreStyle);
								
								if (i > 0 && i < m_highscoreUsers.Length)
								{
										// Drawn at the top of every row but the first, so lines
										// fall between rows.
										Rect separatorRect = new Rect(0, i * highscoreHeight, m_separatorImg.width, m_separatorImg.height);
										GUI.DrawTexture(separatorRect, m_separatorImg);
								}
						}
						
						GUI.EndScrollView();
				}
				else
				{
						GUI.Label(m_usersScRect, "LOADING SCORES...", m_rankStyle);
				}	

		}
		else if (!FB.IsLoggedIn)
		{
		    if ( GUI.RepeatButton(m_fbJoinRect, string.Empty, m_emptyStyle) )
			{
			    if (Event.current.type == EventType.Used)
				{
						List<string> permissions = new List<string>();
						permissions.Add("publish_actions");
						// LoginCallback runs UpdateScore once the login succeeds.
						FB.LogInWithPublishPermissions(permissions, LoginCallback);
				}
				else
				{
						GUI.color = new Color(1, 1, 1, 0.75f);
				}
		    }
		
		    GUI.DrawTexture(m_fbJoinRect, m_fbJoinTxt);
            GUI.color = Color.white;
		}
		
		for (int i = 0; i < m_pauseBtnRects.Length; i++)
        {
            if ( GUI.RepeatButton(m_pauseBtnRects[i], string.Empty, m_emptyStyle) )
            {
                if (Event.current.type == EventType.Used)
                {
                    // Indices past 2 are drawn but do nothing when pressed.
                    switch (i)
                    {
                        case 0:
                            GameObject.Find("InputManager").SendMessage("GotoMenu");
                            break;
                        case 1:
                        		StoreGUI sgui = GameObject.Find("StoreGUI").GetComponent<StoreGUI>();
                            GameObject.Find("InputManager").SendMessage("ShowCharsSelector");
                            
                            // The store receives this object as m_parentObj and this component
                            // disables itself, so this screen stops drawing; enabling it again
                            // runs OnEnable and reloads the list.
                            sgui.m_parentObj = this.gameObject;
                            sgui.enabled = true;
                            sgui.SetActiveTab(0);
                            
                            this.enabled = false;
                            break;
                        case 2:
                            GameObject.Find("InputManager").SendMessage("RestartGame");
                            break;
                    }
                }
                else
                {
                    GUI.color = new Color(1, 1, 1, 0.75f);
                }
            }
            
            GUI.DrawTexture(m_pauseBtnRects[i], m_pauseBtnTxts[i]);
            GUI.color = Color.white;
        }
        
        if ( GUI.RepeatButton(m_missionsBtnRect, string.Empty, m_emptyStyle) )
        {
        	if (Event.current.type == EventType.Used)
            {
            		// Same hand-over as the store button, without choosing a tab.
            		MissionsGUI sgm = GameObject.Find("MissionsGUI").GetComponent<MissionsGUI>();
					sgm.m_parentObj = this.gameObject;
					sgm.enabled = true;
                    
					this.enabled = false;
            }
			else
			{
					GUI.color = new Color(1, 1, 1, 0.75f);
			}
        }
			
			GUI.DrawTexture(m_missionsBtnRect, m_missionsBtn);
            GUI.color = Color.white;
	}
	
	private void	FeedCallback(IShareResult result)
	{
			if (result.Error != null)
			{
					return;
			}
			
			// The first of the three current mission slots whose action is share, in any letter
			// case, is marked finished and StatsManager is told to refresh; later slots are not
			// checked.
			for (int i = 1; i < 4; i++)
			{
					string missionKey = String.Format("CurrentMission{0}", i);
					string missionName = PlayerPrefs.GetString(missionKey, string.Empty);
					string missionAction = PlayerPrefs.GetString(missionName + "_Action", string.Empty);
					
					if ( missionAction.ToLower() == "share" )
					{
							PlayerPrefs.SetInt(missionName + "_Finished", 1);
							GameObject.Find("StatsManager").SendMessage("UpdateMissionsIndex");
							break;
					}
			}
	}
}
