public class GameConstants
{
	/// <summary>
	/// Build indices of the menu and of the game scene.
	/// </summary>
	public enum eLEVELS_NUMBER
	{
		MAIN_MENU = 0,
		INGAME_LEVEL = 1
	}
}
