/*
 * Resets the shared static game flags when the scene loads and stores the starting rewind count on
 * first run.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {

	public static bool s_GameOver = false;
	public static bool s_GamePlaying = false;
	public static bool s_TutorialPlaying = false;
	const int c_initialRewindCount = 5; 

	void Awake()
	{
		s_GameOver = false;
		s_TutorialPlaying = false;

		// -1 is the missing-key default, so a stored count, even zero, is kept.
		int rewindCount = PlayerPrefs.GetInt( Storage.RewindUserPref, -1 );
		if( rewindCount == -1 )
			PlayerPrefs.SetInt( Storage.RewindUserPref, c_initialRewindCount );
	}
	
	void Start ()
	{
	}

	void OnDestroy()
	{
	}
}
