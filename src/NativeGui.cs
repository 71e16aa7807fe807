/// <summary>
/// Every method is static with an empty body, so calls change no state and can come in any order;
/// only HudVisible returns anything, a constant 0.
/// </summary>
public class NativeGui
{
	public NativeGui ()
	{
		
	}
	public static void ShowGameHud ()
	{
	}
	public static void HideGameHud ()
	{
	}
	
	#region Gui Scenes
	
	public static void ActivateRewind ()
	{
		
	}
	
	/// <summary>
	/// The count is not read or stored, so negative or zero values behave the same as any other.
	/// </summary>
	public static void SetRewindCount (int count)
	{
		
	}
	
	public static void ShowSettings ()
	{
		
	}
	public static void ShowStore ()
	{
		
	}
	public static void ShowPause ()
	{
		
	}
	
	public static void ShowSocial ()
	{
		
	}
	
	public static void ShowSkip ()
	{
		
	}
	public static void HideSkip ()
	{
		
	}
	
	
	public static void ShowMissions ()
	{
		
	}
	
	public static void ShowGameOver ()
	{
	}

	
	public static void ShowMissionBar (string name)
	{
		
	}
	
	/// <summary>
	/// No field tracks ShowGameHud or HideGameHud, so the result stays 0 after either call.
	/// </summary>
	public static int HudVisible ()
	{
		return 0;
	}
	
	public static void ShowMore ()
	{
		
	}
	
	public static void HideRewind ()
	{
	}
	
	public static void ShowRewind ()
	{
	}
	
	public static void UpdateScore (int score)
	{
	}
	
	public static void UpdateMP (int mp)
	{
	}
	
	public static void UpdateCoin (int coin)
	{
	}
	
	public static void ShowChartboost ()
	{
		
	}
	
	public static void DisableHeadstart ()
	{
	}
	
	// Play states
	
	public static void SetPlayState (int state)
	{
		
	}
	
	/// <summary>
	/// Neither room nor selIdx is read, so no range is enforced.
	/// </summary>
	public static void StoreSelChanged (int room, int selIdx)
	{
	}
	
	public static void StoreGoBack ()
	{
	}
	
	public static void ShowWorldSelector ()
	{
	}
	
	
	#endregion
}
