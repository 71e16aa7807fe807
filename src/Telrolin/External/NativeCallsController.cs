/*
 * Gives the game static entry points for rating, more apps, alerts, the loading indicator,
 * sharing, leaderboards and dialogs. Each method with a body forwards straight to the
 * NativeAndroidBridge singleton, so the first such call also creates the Java bridge object.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace Telrolin.External
{
    /// <summary>
    /// This class contains all systems that depend on current platform to work (iOS, Android or WP8)
    /// </summary>

    public static class NativeCallsController
    {
        [DllImport("__Internal")]
        private static extern void _OpenStore();

        [DllImport("__Internal")]
        private static extern void _ShowRateUs();

        [DllImport("__Internal")]
        private static extern void _OpenMoreView();

        [DllImport("__Internal")]
        private static extern void _OpenAlertDoubleButton(string title, string content, string buttonOk, string buttonCancel);
		
		[DllImport("__Internal")]
        private static extern void _OpenAlertSingleButton(string title, string content, string buttonOk);
        
        [DllImport("__Internal")]
        private static extern void _ShowIndicator();
        
        [DllImport("__Internal")]
        private static extern void _HideIndicator();
        
        [DllImport("__Internal")]
        private static extern void _FaceBookButtonClick();
        
        [DllImport("__Internal")]
        private static extern void _GameCenterButtonClick();

        #region GAME CONTROLS

        public static void OpenStore()
        {
        }

        public static void ShowRateUs()
        {
			NativeAndroidBridge.Instance.OpenRateUs();
        }

        public static void OpenMoreView()
        {
			NativeAndroidBridge.Instance.OpenMoreApps();
        }

        public static void OpenAlert(string title, string content, string buttonOk, string buttonCancel)
        {
        }

        /// <summary>
        /// Shows a single-button native alert through the bridge. NativeEventsController uses it
        /// for its awarded-video messages.
        /// </summary>
        public static void OpenAlert(string title, string content, string buttonOk)
        {
			NativeAndroidBridge.Instance.ShowAllert(title, content, buttonOk);
        }
		
		public static void ShowIndicator(){
			NativeAndroidBridge.Instance.ShowLoadingIndicator();
		}
		
		public static void HideIndicator(){
			NativeAndroidBridge.Instance.HideLoadingIndicator();
		}
		
		/// <summary>
		/// With the defaults, a share sends a score of 0 and an empty image path.
		/// </summary>
		public static void OpenShareButtonClick(int score = 0, string path = "")
		{
			NativeAndroidBridge.Instance.OpenShareView(score, path);
		}
		
		public static void GameCenterButtonClick()
		{
			NativeAndroidBridge.Instance.ShowLeaderboard("YOUR_LEADERBOARD_ID");
		}
		
		public static void ActivateLeaderboard()
		{
			NativeAndroidBridge.Instance.ActivateLeaderboard("YOUR_LEADERBOARD_ID");
		}
		
		/// <summary>
		/// Returns the array exactly as the bridge produces it; nothing here parses it.
		/// </summary>
		public static string[] GetLeaderboardValues()
		{
			return NativeAndroidBridge.Instance.GetLeaderboardValues();
		}
		
		/// <summary>
		/// All five strings go to Java unchanged and in the same order.
		/// </summary>
		public static void OpenDialog(string name, string message, string content, string yes, string no){
			NativeAndroidBridge.Instance.OpenDialog(name, message, content, yes, no);
		}
		
		public static void LogNoAds()
		{
			// The bridge has no dedicated wrapper for this, so the generic Call passes the Java
			// method name directly.
			NativeAndroidBridge.Instance.Call("LogNoAds");
		}
        #endregion
    }
}
