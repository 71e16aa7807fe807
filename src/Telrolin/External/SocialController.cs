/*
 * Keeps one persistent object that connects to the native game services a few seconds after start.
 * It forwards achievements, scores and leaderboard display to NativeAndroidBridge.
 */
using UnityEngine;
using System.Collections;

namespace Telrolin.External
{
    public class SocialController : MonoBehaviour
    {

        // preventing game duplication
        void Awake()
        {
            // Uses the same name-based duplicate check as NativeEventsController: a copy is kept
            // only if no active object already has the name.
            GameObject go = GameObject.Find("SocialController");

            if (go)
            {
                Destroy(gameObject);
            }
            else
            {
                DontDestroyOnLoad(gameObject);
                gameObject.name = "SocialController";
            }
        }

        IEnumerator Start()
        {
            // Waits 3 seconds, builds the client before connecting, then tries a second connect
            // after 5 more seconds.
            yield return new WaitForSeconds(3);

            NativeAndroidBridge.Instance.BuildGPS();
            NativeAndroidBridge.Instance.ConnectToGPS();

            yield return new WaitForSeconds(5);
			
            NativeAndroidBridge.Instance.ConnectToGPS();
        }

        public void SubmitAchievement(string id)
        {
            Debug.Log("Unlock Achievement: " + id);
            NativeAndroidBridge.Instance.ReportProgress(id, 1);
        }

        public void SubmitScore(int currentScore)
        {
            NativeAndroidBridge.Instance.SubmitScore("YOUR_LEADERBOARD_ID", currentScore);
        }

        public void OpenLeaderboardNativeUi()
        {
            NativeAndroidBridge.Instance.ShowLeaderboard("YOUR_LEADERBOARD_ID");
        }

    }
}
