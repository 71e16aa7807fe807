using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Handles coins and power-ups: pickup effects, magnet pull, rewind buffering and camera-facing
/// coins.
/// </summary>
public class BonusItemScript : MonoBehaviour
{
	const float c_magnetDistance = 25.0f;
	const float c_minDist = 15.0f;
	/// <summary>
	/// Coin sounds start at index 2 of the character's sound list, so that list needs at least 30
	/// entries.
	/// </summary>
	const int c_coinSoundCount = 28;
	const float c_increaseTime = 0.5f;
	float m_magnetSpeed = 60.0f;

	public bool m_destroyed = false;	//Был ли объект уничтожен? (попал в зону котроллера, или уничтожен долго не попадался в зоне)	

	static CharacterScript s_charScript;
	static Transform s_cameraObj = null;
	static FollowCurve s_followScript;
	
	bool m_objectAppeared = false;                          //Был ли появлен объект
	static Transform s_magnetObj;

    List<bool> m_stateList;                                 //Буфер для состояний
    List<Vector3> m_posList;                                //Буфер для позиций

    
	public bool m_followToChar = false;						//Следует ли объект за персонажем?
    public bool m_missed;                                  //Объект упущен - оповещение о том, что статистика была подсчитана

    static int s_coinSoundIndex = 0;
    static float s_timeSincePickup = 0.0f;
    static float s_coinCullDist = 250.0f;

	Vector3 m_initialLocalPos;								//Исходная локальная позиция
	bool m_isCoin;											//Является ли монетой

	public int m_dcBonusIndex = 0;	//Индекс СВ бара (если объект часть СВ бара)
	// Use this for initialization
    void Awake()
    {
        //Входим в статику
        if (s_charScript == null)
        {
            s_charScript = GameObject.Find("Character").GetComponent<CharacterScript>();
        }

			if (s_followScript == null){
				s_followScript = GameObject.Find ("MovementParent").GetComponent<FollowCurve>();
			}

			if (s_magnetObj == null) {
				s_magnetObj = GameObject.Find ("MagnetPos").transform;
			}

			if (s_cameraObj == null) {
				s_cameraObj = Camera.main.transform;
			}

        //END Входим в статику
        if (GetComponent<Renderer>() == null)
        {
            // Objects without a renderer drop this script at once, since every later step reads
            // the renderer.
            Destroy(GetComponent<BonusItemScript>());
            return;
        }
    }

    void Start()
    {
        m_destroyed = false;
        m_stateList = new List<bool>();
        m_posList = new List<Vector3>();

        if (GetComponent<Renderer>() != null) //Выключаем тени
        {
            GetComponent<Renderer>().castShadows = false;
            GetComponent<Renderer>().receiveShadows = false;
        }
        m_objectAppeared = false;
        m_missed = false;
		// Positions are those of the parent, which is what moves; this start point is the fallback
		// when rewind runs out of history.
		m_initialLocalPos = transform.parent.localPosition;

		m_isCoin = false;
		if (gameObject.tag == "Coin")
			m_isCoin = true;
    }

	//setting rotations to the camera - it's needed for coins
	void OnWillRenderObject ()
	{
		if (!m_isCoin) return;                 //effect only for coins
		if (!s_charScript.m_inpManager.m_mainCamera.enabled) return;               //no rotation if camera is disabled
		
		Quaternion localRotation = transform.parent.localRotation;			//set the object to constant rotation to player camera
		// Works in the parent's parent space so the coin's yaw matches the camera's world yaw,
		// e.g. camera 90 and grandparent 30 gives local 60.
		Vector3 dCamRot = localRotation.eulerAngles - transform.parent.parent.localRotation.eulerAngles;
		if (dCamRot.y != s_cameraObj.rotation.eulerAngles.y)
		{
			dCamRot.y = s_cameraObj.rotation.eulerAngles.y - transform.parent.parent.localRotation.eulerAngles.y;
			localRotation.eulerAngles = new Vector3(0, dCamRot.y, 0);
			transform.parent.localRotation = localRotation;
		} //END set the object to constant rotation to player camera
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (Time.timeScale == 0) return;                            //игра en Pause?

		if (!s_charScript.m_inpManager.m_mainCamera.enabled) return;  //На видно ли персонажа?
		
		if (GameManager.s_GameOver) return;

		if (!m_isCoin) { //Объекты, не являющиеся монетами
			//Обработка бонусных объектов для функциональности rewind
			if (!s_charScript.m_rewindStarted)
			{
				m_stateList.Add(GetComponent<Renderer>().enabled);
				// The buffer keeps at most RewindArrayCount frames, dropping the oldest so rewind
				// replays only the newest history.
				if (m_stateList.Count > Storage.RewindArrayCount)
				{
					m_stateList.RemoveAt(0);
				}
			}
			else
			{
				if (m_stateList.Count == 0)
					return;

				// During rewind the newest visibility is popped each frame, and a visible object
				// becomes collectable again.
				GetComponent<Renderer>().enabled = m_stateList[m_stateList.Count - 1];	//Восстановить позиции бонусов
				if (GetComponent<Renderer>().enabled){															//если объект владется, то его можно подобрать
					m_destroyed = false;
				}

				m_stateList.RemoveAt(m_stateList.Count - 1);
			} //END Обработка бонусных объектов для функциональности rewind
			
			return;
		} //END Объекты, не являющиеся монетами

		//Обработка монет

		if (m_followToChar)
		{
			if (!s_charScript.m_rewindStarted){
				m_posList.Add(transform.parent.localPosition);
				if (m_posList.Count > Storage.RewindArrayCount){
					m_posList.RemoveAt(0);
				}
			}
			else
			{
				if (m_posList.Count == 0){
					// With no recorded positions left, the coin snaps back to its spawn spot and
					// stops following.
					transform.parent.localPosition = m_initialLocalPos;
					m_followToChar = false;
					return;
				}
				
				transform.parent.localPosition = m_posList[m_posList.Count - 1];
				m_posList.RemoveAt(m_posList.Count - 1);
			}
			
		}

        //Используем список для работы Rewind
		if (m_destroyed || s_charScript.m_rewindStarted)
			return;
        //END Используем список для работы Rewind

        if (!m_missed && GetComponent<Renderer>() != null && !m_destroyed && GetComponent<Renderer>().enabled)
        {
            // A coin more than 25 units behind the character is counted as missed once; m_missed
            // stops double counting.
            if (s_charScript.transform.position.z - transform.parent.position.z > c_magnetDistance)
            {
				s_charScript.m_statsManager.RegisterAction(StatsManager.EStatsAction.eMissCoin);
                m_missed = true;
            }
        }

		if (!m_followToChar && CharacterScript.s_isMagnetActive) {
			float distToChar = Vector3.Distance (transform.parent.position, s_charScript.transform.position);
			// The magnet catches only coins between 15 and 25 units away; closer ones are left to
			// the trigger.
			if (distToChar > c_minDist && distToChar < c_magnetDistance){
				m_followToChar = true;
			}
		}

		// Pull speed scales with run speed, e.g. moving at twice the minimum gives 140 units per
		// second.
		m_magnetSpeed = 70.0f * s_followScript.m_moveSpeed / s_followScript.m_minSpeed;
		if (m_followToChar) {
			Vector3 objPosition = transform.parent.position;
			objPosition = Vector3.MoveTowards(objPosition, s_magnetObj.position, Time.deltaTime * m_magnetSpeed);
			transform.parent.position = objPosition;
		}
	}//END Обработка монет
	
	void DisableCoinBlink ()
	{
		s_charScript.m_coinBlink.GetComponent<Renderer>().enabled = false;	//Выключаем эффект блика для монеты
	}
	
	void OnTriggerEnter (Collider other)
	{
		// Ignores non-character colliders, spent items and anything during rewind so a pickup
		// counts only once.
		if ( (other.tag != "Character") || m_destroyed || s_charScript.m_rewindStarted)
			return;
		
		if ( gameObject.tag == "Coin" )//Обработка монеты
		{	//Управление логикой появления звуков монет - задумка такая коли подбираешь серию монет, звуки меняются
			//если долго не пдбираешь монеты - звуки становятся исходными
			if (Time.time - s_timeSincePickup <= c_increaseTime){
				s_coinSoundIndex ++;
				if (s_coinSoundIndex >= c_coinSoundCount)
					s_coinSoundIndex = c_coinSoundCount - 1;
			}
			else{
				s_coinSoundIndex = 0;
			};
			//END Управление логикой появления звуков монет - задумка такая коли подбираешь серию монет, звуки меняются
			
			s_charScript.m_statsManager.RegisterAction(StatsManager.EStatsAction.ePickCoin);
            Camera.main.GetComponent<SoundsManager>().PlaySound(s_charScript.m_fxSources[(int)CharacterScript.EFXSounds.eCoin1].GetComponent<AudioSource>(), s_charScript.m_fxSounds[(int)CharacterScript.EFXSounds.eCoin1+s_coinSoundIndex]);
            int mulp = 1;
            // The multiplier is computed but not used below.
            if (PlayerPrefs.GetInt("DoubleCoins", 0) == 1)  //Set the double coin amount from the Character store
            { 
                mulp = 2;
            }
            
            // Pickups hide the renderer instead of destroying the object so rewind can show it
            // again.
            GetComponent<Renderer>().enabled = false;
            m_destroyed = true;
			s_charScript.UpdateCoinsLabel(transform);
			s_timeSincePickup = Time.time;

			s_charScript.m_coinBlink.transform.position = transform.position;
			if (s_charScript.m_inpManager.m_cameraMode == InputManager.ECameraMode.eThirdPerson)
			{
				// The blink is shown only in third-person view and hidden again after 0.075 s.
				s_charScript.m_coinBlink.GetComponent<Renderer>().enabled = true;	//First person mode doesn't support blick - it's slow
				Invoke ("DisableCoinBlink", 0.075f);
			}
			return;
		} //END Обработка монеты
		
		if ( gameObject.tag == "2X" )
		{
            s_charScript.m_statsManager.RegisterAction(StatsManager.EStatsAction.ePick2X);
			Camera.main.GetComponent<SoundsManager>().PlaySound(s_charScript.m_fxSources[(int)CharacterScript.EFXSounds.eBonusPickup].GetComponent<AudioSource>(), s_charScript.m_fxSounds[(int)CharacterScript.EFXSounds.eBonusPickup]);
			CharacterScript.s_localMultiplier = 2;
			GetComponent<Renderer>().enabled = false;
			s_charScript.RestoreBonusState(0);
			CharacterScript.s_is2xApplied = true;
			m_destroyed = true;
			return;
		}
		
		if ( gameObject.tag == "Magnet" )
		{
			s_charScript.m_statsManager.RegisterAction(StatsManager.EStatsAction.ePickMagnet);
			GetComponent<Renderer>().enabled = false;
			s_charScript.RestoreBonusState(1);
			CharacterScript.s_isMagnetActive = true;
			m_destroyed = true;
			return;
		}
		
		if ( gameObject.tag == "Rewind" ) {
			s_charScript.m_statsManager.RegisterAction(StatsManager.EStatsAction.ePickRewind);
			Camera.main.GetComponent<SoundsManager>().PlaySound(s_charScript.m_fxSources[(int)CharacterScript.EFXSounds.eBonusPickup].GetComponent<AudioSource>(), s_charScript.m_fxSounds[(int)CharacterScript.EFXSounds.eBonusPickup]);
			// Rewind pickups are stored across sessions through PlayerPrefs.
			PlayerPrefs.SetInt("RewindCount", PlayerPrefs.GetInt("RewindCount", 0) + 1);
			GetComponent<Renderer>().enabled = false;
			m_destroyed = true;
			return;
		}

		if (gameObject.tag == "Wind")
		{
			s_charScript.m_statsManager.RegisterAction(StatsManager.EStatsAction.ePickWind);
			GetComponent<Renderer>().enabled = false;
			s_charScript.GotoAirMode();
			m_destroyed = true;
			return;
		}

		if (gameObject.tag == "Helmet")
		{
			s_charScript.m_statsManager.RegisterAction(StatsManager.EStatsAction.ePickHelmet);
			Camera.main.GetComponent<SoundsManager>().PlaySound(s_charScript.m_fxSources[(int)CharacterScript.EFXSounds.eBonusPickup].GetComponent<AudioSource>(), s_charScript.m_fxSounds[(int)CharacterScript.EFXSounds.eBonusPickup]);
			GetComponent<Renderer>().enabled = false;
			s_charScript.ActivateHelmet();
			m_destroyed = true;
			return;
		}

		if (gameObject.tag == "DCPart") //Координационный бар - подобрали часть
		{
			int year = DateTime.Now.Year;
			int day = DateTime.Now.DayOfYear;

			PlayerPrefs.SetInt("LastDCPlayedYear", year); //ласт дата игры
			PlayerPrefs.SetInt("LastDCPlayedDay", day);

			// Parts are taken in order; after the last texture the index wraps to 0 and today's
			// date marks the bar complete.
			int index = m_dcBonusIndex + 1;
			if (index >= s_charScript.m_dcBarTextures.Length) //конец серии улучшений
			{
				index = 0;
				PlayerPrefs.SetInt("LastDCCompletedYear", year);	//Игрок завершает все улучшения сегодня
				PlayerPrefs.SetInt("LastDCCompletedDay", day);
				PlayerPrefs.SetInt("DayChanged", 0);				//день бара НЕ изменен
				PlayerPrefs.SetInt("DCCompleted", 1);				//бар успешно пройден
			}

			PlayerPrefs.SetInt("NextDCIndex", index); // Следующий ивент ДЦ бара

			Camera.main.GetComponent<SoundsManager>().PlaySound(s_charScript.m_fxSources[(int)CharacterScript.EFXSounds.eBonusPickup].GetComponent<AudioSource>(), s_charScript.m_fxSounds[(int)CharacterScript.EFXSounds.eBonusPickup]); // звук подмета

			GetComponent<Renderer>().enabled = false;
			m_destroyed = true;
			s_charScript.UpdateDCBar(m_dcBonusIndex);	//Обновить DCBar
		}
	}
}
