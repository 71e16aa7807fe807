/*
 * Keeps one persistent Google Play Games controller that submits scores and achievements and shows
 * a leaderboard, either in a platform UI or as strings for the game's own UI. Start activates Play
 * Games, prepares a global all-time query and requests sign-in. Loading data is a chain:
 * OpenLeaderboardLocalUi stores the callbacks, OnScoresLoaded fills playerScores, and
 * OnPlayersDataLoad joins profiles with scores. A new request before the last finishes replaces
 * the shared callbacks and scores.
 */
namespace Telrolin.External {
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.SocialPlatforms;
    using GooglePlayGames;
    using GooglePlayGames.BasicApi;

    public class GameServiceController : MonoBehaviour {

        public string IosLeaderboardId;
        public string GoogleLeaderboardId;
        public string AmazonLeaderBoardId;

        /// <summary>
        /// Only the Google ID is returned; the iOS and Amazon fields are not read in this class.
        /// </summary>
        private string LeaderboardId {
            get {
                return GoogleLeaderboardId;
            }
        }

        private Action<string[]> CallbackSuccess;
        private Action CallbackFail;

        private bool leaderboardUiCalled;
        private bool leaderboardLocalCalled;

        private ILeaderboard leaderboardInstance;
        Dictionary<string, long> playerScores;

        private void Awake() {

            // Same single-instance check as AdsController: a later copy finds the named survivor
            // and destroys itself.
            GameObject myLoader = GameObject.Find("GameServiceController");
            if (myLoader) {
                Destroy(this.gameObject);
                return;
            }

            DontDestroyOnLoad(this.gameObject);
            this.gameObject.name = "GameServiceController";
        }

        private void Start() {

            PlayGamesPlatform.Activate();
            // A null Google ID skips setting the default UI leaderboard, but the query below still
            // gets that null ID.
            if (LeaderboardId != null) {
                var playPlatform = Social.Active as PlayGamesPlatform;
                if (playPlatform != null) {
                    playPlatform.SetDefaultLeaderboardForUI(LeaderboardId);
                }
            }

            leaderboardInstance = Social.CreateLeaderboard();
            leaderboardInstance.id = LeaderboardId;
            leaderboardInstance.timeScope = TimeScope.AllTime;
            leaderboardInstance.userScope = UserScope.Global;
            // Asks for at most 25 entries starting at rank 1.
            leaderboardInstance.range = new UnityEngine.SocialPlatforms.Range(1, 25);

            Social.localUser.Authenticate(ProcessAuthentication);
        }

        private void AGSClient_ServiceNotReadyEvent(string error) {
            Debug.Log(error);
        }

        private void AGSClient_ServiceReadyEvent() {
            Debug.Log("SERVICE READY");
            if (leaderboardUiCalled) {
                OpenLeaderboardNativeUi();
                leaderboardUiCalled = false;
            }

        }

        private void ProcessAuthentication(bool success) {
        }

        public void OpenLeaderboardNativeUi() {
            NativeAndroidBridge.Instance.ShowLeaderboard(LeaderboardId);
        }

        public void LeaderboardUiFromUnity() {

            // A signed-in user sees Unity's Social leaderboard UI; otherwise sign-in runs first,
            // and success opens the Android native leaderboard instead.
            if (Social.localUser.authenticated) {
                Social.ShowLeaderboardUI();
            } else {
                Social.localUser.Authenticate(OpenLeaderboardNativeUiAfterAuthenticated);
            }
        }

        public void OpenLeaderboardLocalUi() {
            OpenLeaderboardLocalUi(null, null);
        }

        public void OpenLeaderboardLocalUi(Action<string[]> callbackSuccess, Action callbackFail) {
            CallbackSuccess = callbackSuccess;
            CallbackFail = callbackFail;

            // Runs asynchronously; OnScoresLoaded receives the result and uses the callbacks
            // stored above.
            Social.Active.LoadScores(leaderboardInstance, OnScoresLoaded);
        }

        private void OpenLeaderboardNativeUiAfterAuthenticated(bool success) {
            if (success) {
                OpenLeaderboardNativeUi();
            }
        }

        void OnScoresLoaded(bool success) {
            if (success) {
                playerScores = new Dictionary<string, long>();

                var scoreIDs = new List<string>();

                foreach (var score in leaderboardInstance.scores) {
                    scoreIDs.Add(score.userID);
                    // Dictionary.Add throws on a repeated user ID, so each user may appear only
                    // once among the scores.
                    playerScores.Add(score.userID, score.value);
                }

                Social.LoadUsers(scoreIDs.ToArray(), OnPlayersDataLoad);
            }
            else {
                if (CallbackFail != null) {
                    CallbackFail();
                }
            }
        }

        /// <summary>
        /// A null or empty profile list counts as failure, even though scores loaded.
        /// </summary>
        void OnPlayersDataLoad(IUserProfile[] playersProfiles) {
            if (playersProfiles == null || playersProfiles.Length == 0) {
                if (CallbackFail != null) {
                    CallbackFail();
                }
                return;
            }

            var max = playersProfiles.Length;
            var retData = new string[max];
            for (int i = 0; i < max; i++) {
                // Rank comes from the profile's position, so the third profile gives
                // "3@name@score"; the score is looked up by profile id and throws if that id was
                // not among the loaded scores.
                retData[i] = (i + 1) + "@" + playersProfiles[i].userName + "@" + playerScores[playersProfiles[i].id];
            }

            if (CallbackSuccess != null) {
                CallbackSuccess(retData);
            }
        }

        public void SubmitScore(int currentScore) {
            Social.ReportScore(currentScore, LeaderboardId, OnScoreSubmited);
        }

        void OnScoreSubmited(bool success) {
        }

        public void SubmitAchievement(string id) {
            // 100.0f reports the achievement as fully complete.
            Social.ReportProgress(id, 100.0f, OnAchievementSubmited);
        }

        void OnAchievementSubmited(bool success) {

        }
    }
}
