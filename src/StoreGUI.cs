/*
 * Runs the in-game store screen as an immediate-mode Unity GUI with four tabs: powers and upgrades
 * (0), characters (1), boards or kites (2) and coin packs (3). Coin purchases are paid from the
 * CoinsCount PlayerPref and recorded in other PlayerPrefs, while real-money items go through
 * GoogleIAB, whose events are attached in OnEnable and detached in OnDisable. Enabling starts
 * billing. The supported event queries the inventory, and a successful query fills the price-title
 * arrays and sets m_inventoryQueued, which gates the real-money buttons. Start converts the
 * inspector rects from centre form to top-left form once, and OnGUI draws in a 1136-wide space
 * centred on the screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using Telrolin.External;

public class StoreGUI : MonoBehaviour
{
	/// <summary>
	/// Licence key passed to GoogleIAB.init every time the store is enabled.
	/// </summary>
	private string m_gIABKey			= "YOUR_GOOGLE_PLAY_LICENSE_KEY";
	
	//Make sure the order of IDs complies with the order of packs displayed in the store
	private string[] m_gIABIds			= new string[]{ "coin_pack_1", "coin_pack_2" ,"coin_pack_3",
														"coin_pack_4", "coin_pack_5", "coin_pack_6" , "double_coins",
														"remove_rewind_delay", "remove_ads",
														"high_jump_board", "bath_tube_board", "full_speed_kite"};
	
	/// <summary>
	/// Frame texture that is never drawn directly. Start copies it into m_maskResult with the
	/// scroll area made transparent, which needs its pixels to be readable through GetPixels.
	/// </summary>
	public Texture2D m_borderTxt;
	public Rect m_borderRect;
	/// <summary>
	/// Copy of the border with the scroll window cut out, so the scroll content behind it stays
	/// visible.
	/// </summary>
	private Texture2D m_maskResult;
	
	public Texture m_bgTxt;
	public Rect m_bgRect;
	
	public Texture m_closeBtn;
	public Rect m_closeRect;
	
	public Texture m_titleTxt;
	public Rect m_titleRect;
	
	/// <summary>
	/// Index 1 is drawn for the character and board/kite tabs, and index 0 for the powers and coins
	/// tabs.
	/// </summary>
	public Texture2D[] m_scrollBgs;
	public Rect m_scrollBgRect;
	
	/// <summary>
	/// Holds two textures per tab button: 2*i is the normal look of button i and 2*i+1 is its
	/// active look.
	/// </summary>
	public Texture[] m_btnTxts;
	public Rect[] m_btnRects;
	
	/// <summary>
	/// Style with no visuals, used for the invisible buttons placed over drawn textures.
	/// </summary>
	private GUIStyle m_emptyStyle;
	
	//Powers tab variables
	
	public Rect m_powersScRect;
	public Rect m_powersScViewRect;
	/// <summary>
	/// Scroll offset of the powers list, written both by the scroll view and by touch dragging in
	/// Update.
	/// </summary>
	private Vector2 m_powersPos;
	public Texture[] m_powerIcons;
	public Rect m_powerIconStartRect;
	/// <summary>
	/// Row height shared by the powers and coins lists; icons, separators, texts and buttons are
	/// all placed at multiples of it.
	/// </summary>
	public int m_itemsVertOffset; 
	public Texture[] m_powerSeps;
	
	public string[] m_powerTitles;
	public GUIStyle m_powersTitleStyle;
	public Texture m_powerOwnBg;
	/// <summary>
	/// Indexed by the stored tier of a tiered upgrade, so it needs one texture for each tier from 0
	/// to m_progressPrices.Length-1.
	/// </summary>
	public Texture[] m_powerProgrBgs;
	/// <summary>
	/// Parallel to the rows of m_powerTitles: each row reads and writes the PlayerPref at the same
	/// index.
	/// </summary>
	public string[] m_powerPrefNames = new string[]{"HeadstartCount", "RewindCount", "2XLevel", "MagnetLevel", "FlyLevel",
													"HelmetLevel", "HeadstartLevel", "DoubleCoins", "RemoveRewind", "NoAds"	};
	
	public GUIStyle m_haveStrStyle;
	public GUIStyle m_haveValStyle;
	
	/// <summary>
	/// Coin cost of each of the first rows, which are bought repeatedly and counted.
	/// </summary>
	public int[] m_powerPrices			= new int[]{15, 20, 30, 50};
	public GUIStyle m_priceStyle;
	public GUIStyle m_cashStyle;
	
	/// <summary>
	/// Entry n is the cost of reaching tier n. A purchase from tier t charges entry t+1, so entry 0
	/// is never charged.
	/// </summary>
	public int[] m_progressPrices		= new int[]{100, 200, 400, 800, 1500};
	public Texture[] m_arrowTxts;
	public Texture[] m_kiteBoardTxts;
	
	//Coins tab variables
	
	public Rect m_coinsScRect;
	public Rect m_coinsScViewRect;
	private Vector2 m_coinsPos;
	public Texture[] m_coinIcons;
	public Texture[] m_coinSeps;
	/// <summary>
	/// One label per coin-tab row. The last row is the sponsored video, so only Length-1 rows are
	/// purchasable packs.
	/// </summary>
	public string[] m_coinPrices;
	public GUIStyle m_sponsTitleStyle;
	public Texture m_coinBtn, m_cashBtn, m_restoreBtn;
	
	public Texture m_ccBg;
	public Rect m_ccBgRect;
	public GUIStyle m_ccStyle;
	public Rect m_ccLblRect;
	public Texture m_ccAddBtn;
	public Rect m_ccAddBtnRect;
	
	/// <summary>
	/// 0 powers, 1 characters, 2 boards/kites, 3 coins.
	/// </summary>
	private int m_activeTab;
	
	private GUIStyle m_horScrollStyle;
	private GUIStyle m_vertScrollStyle;
	
	/// <summary>
	/// Chooses between the board room and the kite room on tab 2.
	/// </summary>
	private bool m_boardsSelected = true;
	
	public CharacterSelectorScript m_currCharSelector;
	
	public GUIStyle m_abilityStyle;
	public Rect m_abilityRect;
	
	public int[] m_characterPrices			= new int[] { 20, 25, 35, 40, 50, 60, 80 };
	public string[] m_characterAbilities	= new string[] { "Stronger space jump", 
															"Fly for a few seconds", "Add a few seconds to score power", 
															"Added powerups on space tap", "Extra +10% coins", 
															"Increased oxygen", "Extra +10% coins, increased oxygen",
															"Collect coins trail", string.Empty, string.Empty, string.Empty };
	
	/// <summary>
	/// 0 means free, a positive value is a coin cost, and a negative value -n marks a real-money
	/// item whose price is m_specialPriceTitles[n-1]. For example, -2 reads entry 1 and buys
	/// m_gIABIds[Length-3+1].
	/// </summary>
	public int[] m_boardPrices				= new int[] { 10, 25, 30, 40, 60, 60, 80, 40, 40, -1, 80, -2 };
	public string[] m_boardAbilities		= new string[] { "More powerful space jump" };
	
	public int[] m_kitePrices				= new int[] { 15, 25, 40, 50, 65, -3, 100, 50, 70, 100 };
	public string[] m_kiteAbilities			= new string[] { "Larger coins radius" };

	/// <summary>
	/// Store price strings for the three real-money rows at the end of the powers tab.
	/// </summary>
	private string[] m_powerPriceTitles;
	/// <summary>
	/// Store price strings for the three real-money boards and kites, in the order of the last
	/// three store ids.
	/// </summary>
	private string[] m_specialPriceTitles;
	/// <summary>
	/// Parallel to m_gIABIds after the coin packs: store id coinCount+k unlocks the pref at index
	/// k.
	/// </summary>
	public string[] m_restorePrefNames				= new string[]{ "DoubleCoins", "RemoveRewind", "NoAds",
																	"Board9Unlocked", "Board11Unlocked", "Kite5Unlocked"};
	
	public GameObject m_parentObj;
	
	/// <summary>
	/// Coin amount of each pack, read from the store title; its length is the number of coin packs
	/// and serves as the offset for every later id.
	/// </summary>
	private int[] m_coinPriceVals;
	private string[] m_coinPriceTitles;
	/// <summary>
	/// False until an inventory query succeeds. While false, price labels read LOADING and
	/// real-money buttons are inactive.
	/// </summary>
	private bool m_inventoryQueued = false;
	
	private AdsController adsController;
	
	// Use this for initialization
	void Start ()
	{
		// Places the scroll-background rect inside the border texture in pixel space, centred and
		// then shifted by the scroll rect's offset. Texture rows count from the bottom, so the y
		// offset is subtracted.
		Rect scRect = new Rect(m_scrollBgRect);
		scRect.x = ((Texture)m_borderTxt).width / 2.0f - scRect.width / 2.0f + m_scrollBgRect.x;
		scRect.y = ((Texture)m_borderTxt).height / 2.0f -  scRect.height / 2.0f - m_scrollBgRect.y;
		m_maskResult = CreateUsingMaskAlpha(m_borderTxt, scRect);
		// Inspector rects hold centre positions; subtracting half the size turns them into the
		// top-left form that GUI calls take. For example, a 200-wide rect at x=0 becomes x=-100.
		m_borderRect.x -= m_borderRect.width / 2.0f;
		m_borderRect.y -= m_borderRect.height / 2.0f;
		
		m_bgRect.x -= m_bgRect.width / 2.0f;
		m_bgRect.y -= m_bgRect.height / 2.0f;
		
		m_titleRect.x -= m_titleRect.width / 2.0f;
		m_titleRect.y -= m_titleRect.height / 2.0f;
		
		m_closeRect.x -= m_closeRect.width / 2.0f;
		m_closeRect.y -= m_closeRect.height / 2.0f;
		
		m_scrollBgRect.x -= m_scrollBgRect.width / 2.0f;
		m_scrollBgRect.y -= m_scrollBgRect.height / 2.0f;
		
		m_powersScRect.x -= m_powersScRect.width / 2.0f;
		m_powersScRect.y -= m_powersScRect.height / 2.0f;
		
		m_coinsScRect.x -= m_coinsScRect.width / 2.0f;
		m_coinsScRect.y -= m_coinsScRect.height / 2.0f;
		
		m_emptyStyle = new GUIStyle();
		
		// Each tab button rect gets the same conversion from centre to top-left form.
		for(int i = 0 ; i < m_btnRects.Length ; i++)
		{
			m_btnRects[i].x -= m_btnRects[i].width / 2.0f;
			m_btnRects[i].y -= m_btnRects[i].height / 2.0f;
		}
		
		m_powersPos = Vector2.zero;
		
		m_powerIconStartRect.x -= m_powerIconStartRect.width / 2.0f;
		m_powerIconStartRect.y -= m_powerIconStartRect.height / 2.0f;
		
		m_ccBgRect.x -= m_ccBgRect.width / 2.0f;
		m_ccBgRect.y -= m_ccBgRect.height / 2.0f;
		m_ccLblRect.x -= m_ccLblRect.width / 2.0f;
		m_ccLblRect.y -= m_ccLblRect.height / 2.0f;
		m_ccAddBtnRect.x -= m_ccAddBtnRect.width / 2.0f;
		m_ccAddBtnRect.y -= m_ccAddBtnRect.height / 2.0f;
		
		m_abilityRect.x -= m_abilityRect.width / 2.0f;
		m_abilityRect.y -= m_abilityRect.height / 2.0f;
		
		m_boardsSelected = true;
		
		// Needs an object named AdsController in the scene; the coins tab's video row calls into
		// it.
		adsController = GameObject.Find("AdsController").GetComponent<AdsController>();
	}

	void OnEnable()
	{
		m_inventoryQueued = false;
		// These arrays are rebuilt on every enable, so prices from an earlier visit are dropped
		// until a new query succeeds.
		m_coinPriceVals = new int[m_coinPrices.Length - 1];
		m_coinPriceTitles = new string[m_coinPrices.Length - 1];
		m_powerPriceTitles = new string[3];
		m_specialPriceTitles = new string[3];
		
		// Handlers are attached before init, so the billing result has a listener when it arrives.
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
		
		GoogleIAB.init(m_gIABKey);
		
		m_activeTab = 0;
	}

	void OnDisable()
	{
		// Clearing the parent means a later opening must set it again, or closing falls back to
		// the main-menu path.
		m_parentObj = null;
		
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}
	
	void billingSupportedEvent()
	{
		Debug.Log( "billingSupportedEvent, let's query inventory..." );
		// Requests details and owned purchases for every id in m_gIABIds. The answer arrives in
		// queryInventorySucceededEvent.
		GoogleIAB.queryInventory( m_gIABIds );
	}


	void billingNotSupportedEvent( string error )
	{
		Debug.Log( "billingNotSupportedEvent: " + error );
	}
	
	void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
		// An empty SKU list skips both the restore pass and price filling, so m_inventoryQueued
		// stays false.
		if(skus.Count == 0)
			return;
		
		//Check for restores
		for(int i=0 ; i<purchases.Count ; i++)
		{
			// Owned non-consumables are restored by setting their unlock pref. Coin packs are
			// skipped because they are consumed on purchase.
			int purchaseIndex = FindInArray(m_gIABIds, purchases[i].productId);
			if(purchaseIndex == -1 || purchaseIndex < m_coinPriceVals.Length)
				continue;
			
			int itemIndex = purchaseIndex - m_coinPriceVals.Length;
			PlayerPrefs.SetInt(m_restorePrefNames[itemIndex], 1);
		}
		
		Debug.Log(string.Format("queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count));
		for(int i=0 ; i<skus.Count ; i++)
		{
			int skuIndex = FindInArray(m_gIABIds, skus[i].productId);
			if(skuIndex == -1)
				continue;
			
			if(skuIndex < m_coinPriceVals.Length)
			{
				// The coin amount is the first space-separated word of the store title. For
				// example, a title of "500 Coins" gives 500. A non-numeric first word makes
				// int.Parse throw and ends the handler before m_inventoryQueued is set.
				m_coinPriceVals[skuIndex] = int.Parse(skus[i].title.Split(new char[]{' '})[0]);
				m_coinPriceTitles[skuIndex] = skus[i].price;
			}
			else if(skuIndex >= m_coinPriceVals.Length && skuIndex < m_coinPriceVals.Length + m_powerPriceTitles.Length)
			{
				// The three ids after the coin packs fill the power price titles, and everything
				// after them falls to the special titles.
				m_powerPriceTitles[skuIndex - m_coinPriceVals.Length] = skus[i].price;
			}
			else
				m_specialPriceTitles[skuIndex - (m_coinPriceVals.Length + m_powerPriceTitles.Length)] = skus[i].price;
		}
		
		// Set only after all prices are stored, so the GUI never shows a half-filled price list as
		// loaded.
		m_inventoryQueued = true;
	}
	
	/// <summary>
	/// Linear search by string equality that returns the first match, or -1 when the value is
	/// absent.
	/// </summary>
	private int FindInArray(string[] array, string value)
	{
		for(int i=0 ; i<array.Length ; i+=1)
		{
			if(array[i] == value)
				return i;
		}
		return -1;
	}

	void queryInventoryFailedEvent( string error )
	{
		Debug.Log( "queryInventoryFailedEvent: " + error );
	}
	
	void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )
	{
		Debug.Log( "purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature );
	}
	
	void purchaseSucceededEvent( GooglePurchase purchase )
	{
		Debug.Log( "purchaseSucceededEvent: " + purchase );
		// Product ids unknown to m_gIABIds are ignored.
		int purchaseIndex = FindInArray(m_gIABIds, purchase.productId);
		if(purchaseIndex == -1)
			return;
		
		//Coins
		if(purchaseIndex < m_coinPriceVals.Length)
		{
			// Coin packs are consumed so they can be bought again, and the pack's parsed amount is
			// added to CoinsCount.
			GoogleIAB.consumeProduct(purchase.productId);
			PlayerPrefs.SetInt("CoinsCount", PlayerPrefs.GetInt("CoinsCount", 0) + m_coinPriceVals[purchaseIndex]);
		}
		//Power items or remove ads
		else if(purchaseIndex >= m_coinPriceVals.Length && purchaseIndex < m_coinPriceVals.Length + m_powerPriceTitles.Length)
		{
			// Maps the three power ids onto the last three rows of m_powerTitles. For example,
			// with 10 titles and 6 packs, id 8 gives 10-3+2 = 9, the last pref.
			int itemIndex = m_powerTitles.Length - m_powerPriceTitles.Length + (purchaseIndex - m_coinPriceVals.Length);
			PlayerPrefs.SetInt(m_powerPrefNames[itemIndex], 1);
			// The last pref row also sets NoAds explicitly and reports it through
			// NativeCallsController.
			if(itemIndex == m_powerPrefNames.Length - 1)
			{
				PlayerPrefs.SetInt("NoAds", 1);
				NativeCallsController.LogNoAds();
			}
		}
		//Special items
		else
		{
			// Special ids use the same offset as the restore pass. Items 3 to 5 also become the
			// selected board or kite right away.
			int itemIndex = purchaseIndex - m_coinPriceVals.Length;
			PlayerPrefs.SetInt(m_restorePrefNames[itemIndex], 1);
			switch(itemIndex)
			{
				case 3:
				PlayerPrefs.SetInt("SelectedBoard", 9);
				break;
				
				case 4:
				PlayerPrefs.SetInt("SelectedBoard", 11);
				break;
				
				case 5:
				PlayerPrefs.SetInt("SelectedKite", 5);
				break;
			}
		}
	}
	
	void purchaseFailedEvent( string error )
	{
		Debug.Log( "purchaseFailedEvent: " + error );
	}
	
	
	void consumePurchaseSucceededEvent( GooglePurchase purchase )
	{
		Debug.Log( "consumePurchaseSucceededEvent: " + purchase );
	}
	
	
	void consumePurchaseFailedEvent( string error )
	{
		Debug.Log( "consumePurchaseFailedEvent: " + error );
	}
	
	private TouchPhase m_oldPhase;
	
	public float lastSwipeTime;
	
	private float startTime;
	private Vector2 startPos;
	private Vector2 lastPos;
	private bool couldBeSwipe;
	private bool touchBegan = false;
	/// <summary>
	/// Measured in screen pixels against the horizontal drag distance.
	/// </summary>
	public float minSwipeDist = 0.05f;
	
	// Update is called once per frame
	void Update ()
	{
		//Powers and upgrades tab
		if(m_activeTab == 0)
		{
			if(Input.touchCount > 0)
			{
				Touch touch = Input.touches[0];
				// Dragging scrolls the list by the touch delta, scaled by frame time so the speed
				// does not depend on frame rate.
				m_powersPos.y += touch.deltaPosition.y * 100.0f * Time.deltaTime;
			}
		}
		//Coins tab
		else if(m_activeTab == 3)
		{
			if(Input.touchCount > 0)
			{
				Touch touch = Input.touches[0];
				m_coinsPos.y += touch.deltaPosition.y * 100.0f * Time.deltaTime;
			}
		}
		else
		{
			//also track swipes from bottom area for chooser:
			if(Input.GetMouseButtonDown(0))
			{
				// A drag only starts when the press is above 28% of the screen height, measured
				// from the bottom because mouse y counts upward.
				if(Input.mousePosition.y > Screen.height * 0.28f){
					//mouse cursor down event has been triggered
					lastSwipeTime = 0.0f;
					startPos = Input.mousePosition;
					lastPos = startPos;
					startTime = Time.time;
					touchBegan = true;
				}
			}
			else if(Input.GetMouseButton(0))
			{
			   //mouse cursor move event has been triggered
			   if (touchBegan){
					lastPos = Input.mousePosition;
				}
			}
			else if(Input.GetMouseButtonUp(0))
			{   
			   //mouse cursor up event has been triggered
			   if (touchBegan){
					float timeDif = Time.time -  startTime;
					// Despite their names, these hold the vertical and horizontal distances
					// between the press and the last drag position.
					float speedVert = (new Vector3(0.0f,lastPos.y,0.0f) - new Vector3(0.0f,startPos.y,0.0f)).magnitude;
					float speedIso = (new Vector3(lastPos.x,0.0f,0.0f) - new Vector3(startPos.x,0.0f,0.0f)).magnitude;
					if (speedIso > minSwipeDist && speedIso > speedVert){
						// A leftward drag (negative x) calls GoRight and a rightward drag calls
						// GoLeft. The swipe only counts when it is mostly horizontal.
						float dir = Mathf.Sign(lastPos.x - startPos.x);
						if(dir < 0.0f) { //right
							m_currCharSelector.GoRight();
							touchBegan = false;
						} else if(dir > 0.0f) {	//left
							m_currCharSelector.GoLeft();
							touchBegan = false;
						}
					}
					couldBeSwipe = true;
				}
				// Every release ends the gesture, whether or not it counted as a swipe.
				touchBegan = false;
			}
		}
		
	}
	
	/// <summary>
	/// Returns a new RGBA32 copy of diffuse with alpha set to zero for every pixel whose
	/// coordinates fall inside mask. Other pixels keep their colour and alpha.
	/// </summary>
	private Texture2D CreateUsingMaskAlpha(Texture2D diffuse, Rect mask)
	{
		Texture2D result = new Texture2D(diffuse.width, diffuse.height, TextureFormat.RGBA32, false);
		
		Color[] resultPixels = diffuse.GetPixels();
		
		for(int yy = 0; yy < diffuse.height; ++yy) {
			for (int xx = 0; xx < diffuse.width; ++xx) {
				// Pixel (xx, yy) sits at yy*width+xx in the array that GetPixels returns, and the
				// mask rect uses the same bottom-origin pixel coordinates.
				if(mask.Contains(new Vector2(xx,yy)))
				{
					resultPixels[yy*diffuse.width + xx].a = 0.0f;
				}
			}
		}
		
		result.SetPixels(resultPixels);
		result.Apply();
		return result;
	}
	
	void OnGUI ()
	{
		// Scales everything by screen width over 1136 and moves the origin to the screen centre.
		// That is why all rects are centred on zero after Start.
		float scale = Screen.width / 1136.0f;
		GUI.matrix = Matrix4x4.TRS(new Vector3(Screen.width/2.0f, Screen.height/2.0f, 0.0f), Quaternion.identity, new Vector3(scale, scale, 1.0f));
		
		GUI.DrawTexture(m_borderRect, m_maskResult);
		GUI.DrawTexture(m_bgRect, m_bgTxt);
		
		// RepeatButton returns true while held. The action runs only on the MouseUp event; other
		// events tint the button to show it pressed, and the tint is reset to white after the
		// texture is drawn.
		if(GUI.RepeatButton(m_closeRect, string.Empty, m_emptyStyle))
		{
			if(Event.current.type == EventType.MouseUp)
			{
				// When opened from another screen, the store re-enables whichever of MissionsGUI,
				// PauseGUI or GameoverGUI that object carries, then disables itself, which also
				// runs OnDisable.
				if(m_parentObj != null)
				{
					MissionsGUI missionsComp = m_parentObj.GetComponent<MissionsGUI>();
					if(missionsComp != null)
					{
						if(missionsComp.m_parentObj != null)
							GameObject.Find("InputManager").SendMessage("DeactivateSelector");
						else
							GameObject.Find("MenuObjects").SendMessage("ResumeRenderer");
						missionsComp.enabled = true;
					}
					
					PauseGUI pauseComp = m_parentObj.GetComponent<PauseGUI>();
					if(pauseComp != null)
					{
						GameObject.Find("InputManager").SendMessage("DeactivateSelector");
						pauseComp.enabled = true;
					}
					
					GameoverGUI gameOverComp = m_parentObj.GetComponent<GameoverGUI>();
					if(gameOverComp != null)
					{
						GameObject.Find("InputManager").SendMessage("DeactivateSelector");
						gameOverComp.enabled = true;
					}
					
					this.enabled = false;
					
				}
				else if(SceneManager.GetActiveScene().buildIndex == (int)GameConstants.eLEVELS_NUMBER.MAIN_MENU)
				{
					// Without a parent, closing only does anything in the main-menu scene, where
					// menu input and rendering are resumed.
					MenuInputScript script = GameObject.Find("MenuObjects").GetComponent<MenuInputScript>();
					script.EnableInput();
					this.enabled = false;
					script.ResumeRenderer();
				}
				
			}
			else
				GUI.color = new Color(1,1,1,0.75f);
		}
		else if(Input.GetKeyDown(KeyCode.Escape))
		{
			// The Escape key follows the same close path as the close button.
			if(m_parentObj != null)
			{
				MissionsGUI missionsComp = m_parentObj.GetComponent<MissionsGUI>();
				if(missionsComp != null)
				{
					if(missionsComp.m_parentObj != null)
						GameObject.Find("InputManager").SendMessage("DeactivateSelector");
					else
						GameObject.Find("MenuObjects").SendMessage("ResumeRenderer");
					missionsComp.enabled = true;
				}
				
				PauseGUI pauseComp = m_parentObj.GetComponent<PauseGUI>();
				if(pauseComp != null)
				{
					GameObject.Find("InputManager").SendMessage("DeactivateSelector");
					pauseComp.enabled = true;
				}
				
				GameoverGUI gameOverComp = m_parentObj.GetComponent<GameoverGUI>();
				if(gameOverComp != null)
				{
					GameObject.Find("InputManager").SendMessage("DeactivateSelector");
					gameOverComp.enabled = true;
				}
				
				this.enabled = false;
				
			}
			else if(SceneManager.GetActiveScene().buildIndex == (int)GameConstants.eLEVELS_NUMBER.MAIN_MENU)
			{
				MenuInputScript script = GameObject.Find("MenuObjects").GetComponent<MenuInputScript>();
				script.EnableInput();
				this.enabled = false;
				script.ResumeRenderer();
			}
		}
		GUI.DrawTexture(m_closeRect, m_closeBtn);
		GUI.color = Color.white;
		
		GUI.DrawTexture(m_titleRect, m_titleTxt);
		
		GUI.DrawTexture(m_scrollBgRect, m_scrollBgs[(m_activeTab == 1 || m_activeTab == 2) ? 1 : 0]);
		
		for(int i = 0 ; i < m_btnRects.Length ; i++)
		{
			if(GUI.RepeatButton(m_btnRects[i], string.Empty, m_emptyStyle))
			{
				if(Event.current.type == EventType.MouseUp)
				{
					// Switching to tab 1 or 2 tells the selector which room to show, and tab 2
					// keeps the last board/kite choice.
					m_activeTab = i;
					
					if(m_activeTab == 1 || m_activeTab == 2)
					{
						string selectedRoom = m_activeTab == 1 ? "Characters" : ((m_boardsSelected) ? "Boards" : "Kites");
						m_currCharSelector.SelectRoom(selectedRoom);
					}
				}
				else
					GUI.color = new Color(1,1,1,0.75f);
			}
			// For example, button 2 draws texture 5 when it is the active tab and texture 4
			// otherwise.
			int texIndex = i == m_activeTab ? (2*i + 1) : 2*i;
			
			GUI.DrawTexture(m_btnRects[i], m_btnTxts[texIndex]);
			GUI.color = Color.white;
		}
		
		GUI.DrawTexture(m_ccBgRect, m_ccBg);
		GUI.Label(m_ccLblRect, "" + PlayerPrefs.GetInt("CoinsCount", 0), m_ccStyle);
		if(GUI.RepeatButton(m_ccAddBtnRect, string.Empty, m_emptyStyle))
		{
			if(Event.current.type == EventType.MouseUp)
			{
				// The plus button next to the coin counter jumps to the coins tab.
				m_activeTab = 3;
			}
			else
				GUI.color = new Color(1,1,1,0.75f);
		}
		GUI.DrawTexture(m_ccAddBtnRect, m_ccAddBtn);
		GUI.color = Color.white;
		
		if(m_activeTab == 0)
		{
			DrawPowersTab();
			return;
		}
		else if(m_activeTab == 3)
		{
			DrawCoinsTab();
			return;
		}
		
		//Character/board/kite selector
		if(m_activeTab == 1 || m_activeTab == 2)
		{
			// Arrows sit on the bottom corners of the powers scroll rect, each inset by this
			// offset.
			float arrowsOffset = 40.0f;
			
			Rect arrowRect = new Rect();
			arrowRect.width = m_arrowTxts[0].width;
			arrowRect.height = m_arrowTxts[0].height;
			arrowRect.x = m_powersScRect.x + arrowsOffset;
			arrowRect.y = m_powersScRect.y + m_powersScRect.height - arrowRect.height;
			if(GUI.RepeatButton(arrowRect, string.Empty, m_emptyStyle))
			{
				if(Event.current.type == EventType.MouseUp)
				{
					m_currCharSelector.GoLeft();
				}
				else
					GUI.color = new Color(1,1,1,0.75f);
			}
			GUI.DrawTexture(arrowRect, m_arrowTxts[0]);
			GUI.color = Color.white;
			
			arrowRect.width = m_arrowTxts[1].width;
			arrowRect.height = m_arrowTxts[1].height;
			arrowRect.x = m_powersScRect.x + m_powersScRect.width - (arrowRect.width + arrowsOffset);
			if(GUI.RepeatButton(arrowRect, string.Empty, m_emptyStyle))
			{
				if(Event.current.type == EventType.MouseUp)
				{
					m_currCharSelector.GoRight();
				}
				else
					GUI.color = new Color(1,1,1,0.75f);
			}
			GUI.DrawTexture(arrowRect, m_arrowTxts[1]);
			GUI.color = Color.white;
			
			if(m_activeTab == 2)
			{
				Rect kbRect = new Rect();
				Texture kbTex = m_boardsSelected ? m_kiteBoardTxts[0] : m_kiteBoardTxts[1];
				kbRect.width = kbTex.width;
				kbRect.height = kbTex.height;
				// The board/kite toggle is centred horizontally near the top of the same rect, and
				// its texture shows the current room.
				kbRect.x = m_powersScRect.x + (m_powersScRect.width - kbRect.width)/2.0f;
				kbRect.y = m_powersScRect.y + arrowsOffset/2.0f;
				if(GUI.RepeatButton(kbRect, string.Empty, m_emptyStyle))
				{
					if(Event.current.type == EventType.MouseUp)
					{
						// Each press flips between boards and kites and switches the selector's
						// room to match.
						m_boardsSelected = !m_boardsSelected;
						string selectedRoom = (m_boardsSelected) ? "Boards" : "Kites";
						m_currCharSelector.SelectRoom(selectedRoom);
					}
					else
						GUI.color = new Color(1,1,1,0.75f);
				}
				GUI.DrawTexture(kbRect, kbTex);
				GUI.color = Color.white;
			}
			
			//Price/buy/selected button
			int currentSelectorType = (int)m_currCharSelector.GetCurrentRoom();
			// Room 0 uses the character tables, room 1 the kite tables, and any other room the
			// board tables. The selection index reads the same position in prices and abilities.
			int[] currentPrices = (currentSelectorType == 0) ?	m_characterPrices :
								((currentSelectorType == 1) ?	m_kitePrices : m_boardPrices);
			
			string[] currentInfos = (currentSelectorType == 0) ?	m_characterAbilities :
									((currentSelectorType == 1) ?	m_kiteAbilities : m_boardAbilities);
			
			int itemIndex = m_currCharSelector.GetCurrentRoomSelection();
			string itemType = (currentSelectorType == 0) ? "Character" : ((currentSelectorType == 1) ? "Kite" : "Board");
			// For example, board 9 is checked under Board9Unlocked. Items priced 0 count as
			// unlocked without any pref.
			string unlockedPrefKey = string.Format("{0}{1}Unlocked", itemType, itemIndex);
			bool alreadyUnlocked = (PlayerPrefs.GetInt(unlockedPrefKey, 0) == 1 || currentPrices[itemIndex] == 0);
			
			int selectedSlot = PlayerPrefs.GetInt(string.Format("Selected{0}", itemType), 0);
			
			// Unlocked items show SELECTED when they match the stored Selected{type} slot and
			// SELECT otherwise. Locked items show their coin price.
			string priceStr = alreadyUnlocked ? (selectedSlot == itemIndex ? "SELECTED": "SELECT") : string.Format("{0}", currentPrices[itemIndex]);
			Texture btnTex = alreadyUnlocked ? m_cashBtn : m_coinBtn;
			
			GUIStyle style = new GUIStyle(m_priceStyle);
			
			bool canPress = true;
			
			// Locked real-money items use the cash look. They show the store price only after the
			// inventory has loaded, and stay unpressable before then.
			if(!alreadyUnlocked && currentPrices[itemIndex] < 0)
			{
				btnTex = m_cashBtn;
				priceStr = "LOADING";
				
				if(m_inventoryQueued)
					priceStr = m_specialPriceTitles[(Mathf.Abs(currentPrices[itemIndex])-1)];
				else
					canPress = false;
				style = new GUIStyle(m_cashStyle);
			}
			
			arrowRect.width = m_cashBtn.width;
			arrowRect.height = m_cashBtn.height;
			arrowRect.x = m_powersScRect.x + (m_powersScRect.width - arrowRect.width)/2.0f;
			arrowRect.y = m_powersScRect.y + m_powersScRect.height - (arrowRect.height + arrowsOffset/2.0f);
			// The buy button reuses arrowRect, centred near the bottom of the scroll rect.
			if(canPress && GUI.RepeatButton(arrowRect, string.Empty, m_emptyStyle))
			{
				if(Event.current.type == EventType.MouseUp)
				{
					int currentCoinsCount = PlayerPrefs.GetInt("CoinsCount", 0);
					if(alreadyUnlocked)
					{
						// Pressing an unlocked item only changes the selection and costs nothing.
						PlayerPrefs.SetInt(string.Format("Selected{0}", itemType), itemIndex);
					}
					else
					{
						if(currentPrices[itemIndex] < 0)
						{
							// For example, -1 gives title index 0 and buys m_gIABIds[12-3+0].
							// Unlocking happens later in purchaseSucceededEvent.
							int itemTitleIndex = Mathf.Abs(currentPrices[itemIndex]) - 1;
							GoogleIAB.purchaseProduct(m_gIABIds[m_gIABIds.Length - m_specialPriceTitles.Length + itemTitleIndex]);
						}
						else if(currentCoinsCount >= currentPrices[itemIndex])
						{
							// A coin purchase deducts the price, unlocks the item and selects it
							// in one press.
							PlayerPrefs.SetInt("CoinsCount", currentCoinsCount - currentPrices[itemIndex]);
							PlayerPrefs.SetInt(unlockedPrefKey, 1);
							PlayerPrefs.SetInt(string.Format("Selected{0}", itemType), itemIndex);
						}
						else
						{
							// Not enough coins opens a native dialog whose answer comes back
							// through MessageButtonPressed.
							ShowBuyMoreAlert();
						}
					}
				}
				else
					GUI.color = new Color(1,1,1,0.75f);
			}
			GUI.DrawTexture(arrowRect, btnTex);
			style.fontSize = 25;
			GUI.Label(arrowRect, priceStr, style);
			GUI.color = Color.white;
			
			// Ability arrays can be shorter than the price arrays, so an index past their end
			// throws here. Empty strings hide the label.
			if(currentInfos[itemIndex] != string.Empty)
			{
				GUI.Label(m_abilityRect, currentInfos[itemIndex], m_abilityStyle);
			}
		}
	}

	private void ShowBuyMoreAlert()
	{
		// Passes this object's name so the native side can reply to MessageButtonPressed on it.
		NativeCallsController.OpenDialog(gameObject.name, "Not enough coins!", "Would you like to purchase more ?", "Yes", "No");
	}
	
	void MessageButtonPressed(string arg)
	{
		// Only the exact label Yes acts, and it switches to the coins tab.
		if(string.Equals(arg, "Yes"))
		{
			m_activeTab = 3;
		}
	}

	public void SetActiveTab(int index)
	{
		m_activeTab = index;
	}
	
	private void DrawPowersTab()
	{
		// Clears the scrollbar textures in the shared GUI skin, which hides scrollbars for every
		// later GUI call that uses this skin.
		GUI.skin.verticalScrollbar.normal.background = null;
		GUI.skin.verticalScrollbarThumb.normal.background = null;
		//BEGIN SCROLLVIEW
		m_powersPos = GUI.BeginScrollView(m_powersScRect, m_powersPos, m_powersScViewRect);
		
		//Icons
		for(int i = 0 ; i < m_powerIcons.Length ; i += 1)
		{
			// Icons stack down from the starting rect, one row height apart.
			Rect iconRect = new Rect(m_powerIconStartRect);
			iconRect.y += i * m_itemsVertOffset;
			
			GUI.DrawTexture(iconRect, m_powerIcons[i]);
		}
		
		//Separators
		for(int i = 0 ; i < m_powerSeps.Length ; i += 1)
		{
			Rect sepRect = new Rect();
			// Stretches each separator to the view width while keeping its aspect. For example, a
			// 1000x40 texture in an 800-wide view gives a factor of 1.25 and a height of 32.
			float magic = m_powerSeps[i].width / m_powersScViewRect.width;
			sepRect.width = m_powersScViewRect.width;
			sepRect.height = m_powerSeps[i].height / magic;
			sepRect.x = 0;
			sepRect.y = (i + 1) * m_itemsVertOffset - sepRect.height/2.0f;
			
			GUI.DrawTexture(sepRect, m_powerSeps[i]);
		}
		
		//Texts
		float textOffset = 40.0f;
		for(int i = 0 ; i < m_powerTitles.Length ; i += 1)
		{
			Rect textRect = new Rect();
			Vector2 size = m_powersTitleStyle.CalcSize(new GUIContent(m_powerTitles[i]));
			textRect.width = size.x;
			textRect.height = size.y;
			textRect.x = m_powerIconStartRect.x + m_powerIconStartRect.width + textOffset;
			// The last three rows centre their title. Other rows sit at one third of the row,
			// leaving room at two thirds for the count box or the tier bar.
			if(i >= m_powerTitles.Length - 3)
				textRect.y = i * m_itemsVertOffset + m_itemsVertOffset / 2.0f - textRect.height / 2.0f;
			else
				textRect.y = i * m_itemsVertOffset + m_itemsVertOffset / 3.0f - textRect.height / 2.0f;
			
			GUI.Label(textRect, m_powerTitles[i], m_powersTitleStyle);
			
			//The fixed-price items act like persistent power ups
			if(i < m_powerPrices.Length)
			{
				// Counted rows show how many the player owns, read from the pref at the row's
				// index.
				textRect.width = m_powerOwnBg.width;
				textRect.height = m_powerOwnBg.height;
				textRect.y = i * m_itemsVertOffset + 2*m_itemsVertOffset / 3.0f - textRect.height / 2.0f;
				GUI.DrawTexture(textRect, m_powerOwnBg);
				
				// Shifts right by 8 for the YOU HAVE label, then left by 16 for the value, so the
				// value ends up 8 left of the box.
				textRect.x += textOffset/5.0f;
				GUI.Label(textRect, "YOU HAVE:", m_haveStrStyle);
				textRect.x -= textOffset/2.5f;
				GUI.Label(textRect, string.Format("{0}", PlayerPrefs.GetInt(m_powerPrefNames[i], 0)), m_haveValStyle);
			}
			
			//The next upgrade items act like tiered upgrades
			else if(i < m_powerTitles.Length - 3)
			{
				// Tiered rows draw the bar texture for the stored tier. A stored value outside
				// m_powerProgrBgs throws.
				int progrValue = PlayerPrefs.GetInt(m_powerPrefNames[i], 0);
				
				textRect.width = m_powerProgrBgs[progrValue].width;
				textRect.height = m_powerProgrBgs[progrValue].height;
				textRect.y = i * m_itemsVertOffset + 2*m_itemsVertOffset / 3.0f - textRect.height / 2.0f;
				GUI.DrawTexture(textRect, m_powerProgrBgs[progrValue]);
			}
			
			//Buy buttons
			Rect btnRect = new Rect();
			btnRect.width = m_coinBtn.width;
			btnRect.height = m_coinBtn.height;
			// The button x uses the cash texture's width for every row, so both button types line
			// up.
			btnRect.x = m_powersScViewRect.width - m_cashBtn.width - textOffset;
			btnRect.y = i * m_itemsVertOffset + m_itemsVertOffset/2.0f - btnRect.height/2.0f;
			
			string buyBtnVal = string.Empty;
			GUIStyle btnStyle;
			
			bool canBuy = true;
			
			//Fixed cash price
			if(i < m_powerPrices.Length)
			{
				buyBtnVal = string.Format("{0}", m_powerPrices[i]);
				btnStyle = m_priceStyle;
			}
			//Dynamically priced
			else if(i >= m_powerPrices.Length && i < m_powerTitles.Length - 3)
			{
				// For example, at tier 2 the button shows m_progressPrices[3] = 800; at tier 4
				// (Length-1) it shows FULL and cannot be bought.
				int progrValue = PlayerPrefs.GetInt(m_powerPrefNames[i], 0);
				
				//Price updates dynamically with current tier (also check bounds)
				buyBtnVal = (progrValue < m_progressPrices.Length-1) ?
								string.Format("{0}", m_progressPrices[progrValue+1]) : "FULL";
				btnStyle = m_priceStyle;
				if(progrValue >= m_progressPrices.Length-1)
				{
					canBuy = false;
				}
			}
			//Cash price from Google Play
			else
			{
				// Real-money rows show LOADING until the inventory arrives. Once their pref is 1
				// they read Upgraded and are disabled.
				buyBtnVal = "LOADING";
				if(m_inventoryQueued)
					buyBtnVal = m_powerPriceTitles[i - m_powerTitles.Length + 3];
				
				btnStyle = m_cashStyle;
				
				if(PlayerPrefs.GetInt(m_powerPrefNames[i], 0) == 1)
				{
					buyBtnVal = "Upgraded";
					canBuy = false;
				}
			}
			
			if(canBuy)
			{
				// Real-money rows only get a live button after the inventory has loaded. Coin rows
				// are always live.
				if(m_inventoryQueued || i < m_powerTitles.Length - 3)
				{
					if(GUI.RepeatButton(btnRect, string.Empty, m_emptyStyle))
					{
						if(Event.current.type == EventType.MouseUp)
						{
							int currentCoinsCount = PlayerPrefs.GetInt("CoinsCount", 0);
							if(i < m_powerPrices.Length)
							{
								if(currentCoinsCount >= m_powerPrices[i])
								{
									PlayerPrefs.SetInt("CoinsCount", currentCoinsCount - m_powerPrices[i]);
									// Counted items add one to the stored count for each purchase.
									PlayerPrefs.SetInt(m_powerPrefNames[i], PlayerPrefs.GetInt(m_powerPrefNames[i], 0) + 1);
								}
								else
								{
									ShowBuyMoreAlert();
								}
							}
							else if(i >= m_powerPrices.Length && i < m_powerTitles.Length - 3)
							{
								int progrValue = PlayerPrefs.GetInt(m_powerPrefNames[i], 0);
								// Repeats the tier check, so a press on a maxed tier spends
								// nothing.
								if(progrValue < m_progressPrices.Length - 1)
								{
									int currentPrice = m_progressPrices[progrValue + 1];
									if(currentCoinsCount >= currentPrice)
									{
										PlayerPrefs.SetInt("CoinsCount", currentCoinsCount - currentPrice);
										PlayerPrefs.SetInt(m_powerPrefNames[i], progrValue + 1);
									}
									else
									{
										ShowBuyMoreAlert();
									}
								}
							}
							else
							{
								// Maps the last three rows to the three ids right after the coin
								// packs; ownership is recorded in purchaseSucceededEvent.
								int itemIndex = i - m_powerTitles.Length + 3;
								GoogleIAB.purchaseProduct(m_gIABIds[m_coinPriceVals.Length + itemIndex]);
							}
						}
						else
							GUI.color = new Color(1,1,1,0.75f);
					}
				}
			}
			// Disabled buttons are drawn dimmed and have no clickable button over them.
			if(!canBuy)
			{
				GUI.color = new Color(1,1,1,0.75f);
			}
			
			// Real-money rows use the cash texture and the others use the coin texture.
			GUI.DrawTexture(btnRect, (i >= m_powerTitles.Length - 3) ? m_cashBtn : m_coinBtn);
			GUI.Label(btnRect, buyBtnVal, btnStyle);
			GUI.color = Color.white;
			
		}
		
		//END SCROLLVIEW
		GUI.EndScrollView();
	}

	private void DrawCoinsTab()
	{
		GUI.skin.verticalScrollbar.normal.background = null;
		GUI.skin.verticalScrollbarThumb.normal.background = null;
		//BEGIN SCROLLVIEW
		m_coinsPos = GUI.BeginScrollView(m_coinsScRect, m_coinsPos, m_coinsScViewRect);
		
		//Icons
		for(int i = 0 ; i < m_coinIcons.Length ; i += 1)
		{
			// Coin rows reuse the powers icon start rect and row height, so both tabs share one
			// layout.
			Rect iconRect = new Rect(m_powerIconStartRect);
			iconRect.y += i * m_itemsVertOffset;
			
			GUI.DrawTexture(iconRect, m_coinIcons[i]);
		}
		
		//Separators
		for(int i = 0 ; i < m_coinSeps.Length ; i += 1)
		{
			Rect sepRect = new Rect();
			float magic = m_coinSeps[i].width / m_coinsScViewRect.width;
			sepRect.width = m_coinsScViewRect.width;
			sepRect.height = m_coinSeps[i].height / magic;
			sepRect.x = 0;
			sepRect.y = (i + 1) * m_itemsVertOffset - sepRect.height/2.0f;
			
			GUI.DrawTexture(sepRect, m_coinSeps[i]);
		}
		
		//Texts
		float textOffset = 40.0f;
		for(int i = 0 ; i < m_coinPrices.Length ; i += 1)
		{
			Rect textRect = new Rect();
			// The row text is the inspector label from m_coinPrices, measured with the powers
			// title style.
			Vector2 size = m_powersTitleStyle.CalcSize(new GUIContent(m_coinPrices[i]));
			textRect.width = size.x;
			textRect.height = size.y;
			textRect.x = m_powerIconStartRect.x + m_powerIconStartRect.width + textOffset;
			// Pack rows centre their text. The video row raises it to one third to fit the
			// SPONSORED VIDEO caption below.
			if(i < m_coinPrices.Length - 1)
				textRect.y = i * m_itemsVertOffset + m_itemsVertOffset / 2.0f - textRect.height / 2.0f;
			else
				textRect.y = i * m_itemsVertOffset + m_itemsVertOffset / 3.0f - textRect.height / 2.0f;
			
			GUI.Label(textRect, m_coinPrices[i], m_powersTitleStyle);
			if(i == m_coinPrices.Length - 1)
			{
				string adStr = "SPONSORED VIDEO";
				size = m_sponsTitleStyle.CalcSize(new GUIContent(adStr));
				textRect.width = size.x;
				textRect.height = size.y;
				textRect.y = i * m_itemsVertOffset + 2*m_itemsVertOffset / 3.0f - textRect.height / 2.0f;
				GUI.Label(textRect, adStr, m_sponsTitleStyle);
			}
			
			//Buy buttons
			Rect btnRect = new Rect();
			btnRect.width = m_cashBtn.width;
			btnRect.height = m_cashBtn.height;
			btnRect.x = m_coinsScViewRect.width - m_cashBtn.width - textOffset;
			btnRect.y = i * m_itemsVertOffset + m_itemsVertOffset/2.0f - btnRect.height/2.0f;
			
			// Pack buttons wait for the inventory, while the video row is always clickable.
			if(m_inventoryQueued || i >= m_coinPriceVals.Length)
			{
				if(GUI.RepeatButton(btnRect, string.Empty, m_emptyStyle))
				{
					if(Event.current.type == EventType.MouseUp)
					{
						if(i >= m_coinPriceVals.Length)
                        {
                            // Plays the rewarded video when one is ready and records 2 in
                            // AwardedVideoCalledFrom.
                            if (adsController.AwardedVideoIsAvailable())
                            {
                                adsController.ShowAwardedVideo();
                                PlayerPrefs.SetInt("AwardedVideoCalledFrom", 2);
                            }
                            else
                            {
                                // When no video is ready, it asks for another one to load and
                                // tells the player with a native alert.
                                adsController.FetchVideoAd();
                                NativeCallsController.OpenAlert("Info", "Video not available", "Ok");
                            }
                        }
						else
							GoogleIAB.purchaseProduct(m_gIABIds[i]);
					}
					else
						GUI.color = new Color(1,1,1,0.75f);
				}
			}
			
			GUI.DrawTexture(btnRect, m_cashBtn);
			
			//Coin packs show their store price, the last row is the sponsored video
			if(i < m_coinPrices.Length - 1)
			{
				string buyBtnVal = "LOADING";
				
				// Pack rows show the store price once loaded. The length check keeps rows beyond
				// the known packs on LOADING.
				if(m_inventoryQueued && i < m_coinPriceTitles.Length)
					buyBtnVal = m_coinPriceTitles[i];
				
				GUI.Label(btnRect, buyBtnVal, m_cashStyle);
			}
			else
			{
				GUI.Label(btnRect, "WATCH", m_priceStyle);
			}
			GUI.color = Color.white;
		}
		
		//END SCROLLVIEW
		GUI.EndScrollView();
	}
}
