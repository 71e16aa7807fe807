// Stand-in for the Google Analytics v4 plugin for Unity (GoogleAnalyticsV4): logs the calls.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	static GoogleAnalyticsV4 s_instance;

	/// <summary>The tracker in the scene, or one made on first use.</summary>
	public static GoogleAnalyticsV4 instance
	{
		get
		{
			if (s_instance == null)
			{
				var go = new GameObject("GAv4");
				s_instance = go.AddComponent<GoogleAnalyticsV4>();
				DontDestroyOnLoad(go);
			}
			return s_instance;
		}
	}

	void Awake()
	{
		if (s_instance == null) s_instance = this;
	}

	public void StartSession()
	{
		Send("session start");
	}

	public void LogScreen(string title)
	{
		Send("screen " + title);
	}

	void Send(string hit)
	{
		Debug.Log("GoogleAnalytics: " + hit);
	}
}
