/*
 * On weak devices, swaps detailed planes for simple ones, drops sun shadows and fog, and shortens
 * the in-game far clip plane; the device class is saved to PlayerPrefs either way. It also handles
 * a finished-video callback.
 */
using UnityEngine;

public class PlatformsSwitcher : MonoBehaviour 
{
	public GameObject m_proPlanesObj;
	public GameObject m_simplePlanesObj;
	// Use this for initialization
	void Awake () 
	{
		if( DeviceManager.isWeakDevice() )
		{
			if( m_proPlanesObj != null && m_simplePlanesObj != null )
			{
				m_proPlanesObj.SetActive( false );
				m_simplePlanesObj.SetActive( true );
			}
			
			// Requires a SunLight object in the scene.
			Light sunLight = GameObject.Find("SunLight").GetComponent<Light>();
			sunLight.shadows = LightShadows.None;
			RenderSettings.fog = false;
			
			PlayerPrefs.SetInt( "IsWeakDevice", 1 );
			
			if( Application.loadedLevel == (int)GameConstants.eLEVELS_NUMBER.INGAME_LEVEL )
			{
				Camera.main.farClipPlane = 200.0f;
			}
		}
		else
		{
			PlayerPrefs.SetInt( "IsWeakDevice", 0 );
		}
	}
	
	void VungleVideoFinished( string arg )
	{
		StoreGUI guiStore = GameObject.Find("StoreGUI").GetComponent<StoreGUI>();
		
		// Return Coins
		if( guiStore.enabled )
		{		
			PlayerPrefs.SetInt("CoinsCount", PlayerPrefs.GetInt("CoinsCount", 0 ) + 150);
			return;
		}
				
		if( Application.loadedLevel == (int)GameConstants.eLEVELS_NUMBER.MAIN_MENU )
			return;

		GameObject.Find("InputManager").SendMessage( "ReviveCharacter" );
	}
	
	void PushReceived()
	{
	}
	
	void PushOpened()
	{
	}
}
