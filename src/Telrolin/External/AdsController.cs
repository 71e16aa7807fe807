/*
 * Keeps one persistent ad object named "AdsController" that forwards each show, hide and fetch
 * request to a NativeAndroidAdsController backend. Backend rewarded-video results are relayed to
 * this object's own events and then to native functions linked into the app. Video start and end
 * events toggle videoAdIsLoaded, which gates HideInterstatialAd. Banner load results arrive as
 * calls on the object found by name, and a failed load starts a five-second retry loop that
 * HideBannerAd stops.
 */
namespace Telrolin.External {
    using System;
    using UnityEngine;
    public class AdsController : MonoBehaviour, IAdsController {
        public event Action OnVideoStartedEvent;
        public event Action OnVideoEndedEvent;
        public event Action OnIncentivizedComplete;
        public event Action OnIncentivizedIncomplete;
        public event Action OnIncentivizedNotFetched;

        private IAdsController adController;
        private bool useMopub;
        private bool bannerAdIsLoaded;
        private bool videoAdIsLoaded;

        [System.Runtime.InteropServices.DllImport("__Internal")] private static extern void _AwardedVideoCanceled();
        [System.Runtime.InteropServices.DllImport("__Internal")] private static extern void _AwardedVideoCompleted();
        [System.Runtime.InteropServices.DllImport("__Internal")] private static extern void _AwardedVideoCompletedInGame();
        [System.Runtime.InteropServices.DllImport("__Internal")] private static extern void _AwardedVideoNotFetched();//直接调用原生代码  
        
        /// <summary>
        /// Holds the last string passed to ShowAwardedVideo(string).
        /// </summary>
        string lastPlaceAwardCalled = string.Empty;

        private void Awake() {
            // A copy created later finds the surviving object under this name and destroys itself;
            // return keeps that copy from creating a second backend.
            GameObject myLoader = GameObject.Find("AdsController");
            if (myLoader) {
                Destroy(this.gameObject);
                return;
            }

            // The backend must exist before InitializeSdk and SubscribeForEvents, which both
            // dereference adController.
            adController = new NativeAndroidAdsController();
            InitializeSdk();

            DontDestroyOnLoad(this.gameObject);
            // HeyzapAdsController reaches this component with GameObject.Find("AdsController"), so
            // this name must stay as it is.
            this.gameObject.name = "AdsController";

            SubscribeForEvents();
        }

        private void SubscribeForEvents() {

            adController.OnIncentivizedIncomplete += AdController_OnIncentivizedIncomplete;
            adController.OnIncentivizedNotFetched += AdController_OnIncentivizedNotFetched;
            adController.OnIncentivizedComplete += AdController_OnIncentivizedComplete;
            adController.OnVideoStartedEvent += AdController_OnVideoStartedEvent;
            adController.OnVideoEndedEvent += AdController_OnVideoEndedEvent;

        }

        private void AdController_OnVideoEndedEvent() {
            videoAdIsLoaded = false;
        }

        /// <summary>
        /// True from video start to video end; HideInterstatialAd does nothing outside that window.
        /// </summary>
        private void AdController_OnVideoStartedEvent() {
            videoAdIsLoaded = true;
        }

        /// <summary>
        /// Subscribers here are notified before the native completion function is called for the
        /// same backend event.
        /// </summary>
        private void AdController_OnIncentivizedComplete() {
            if (OnIncentivizedComplete != null) {
                OnIncentivizedComplete();
            }

            Debug.Log("Award Video: Done");
            _AwardedVideoCompleted();
        }

        private void AdController_OnIncentivizedIncomplete() {
            if (OnIncentivizedIncomplete != null) {
                OnIncentivizedIncomplete();
            }

            Debug.Log("Award Video: Canceled");
            _AwardedVideoCanceled();
        }

        private void AdController_OnIncentivizedNotFetched() {
            if (OnIncentivizedNotFetched != null) {
                OnIncentivizedNotFetched();
            }

            _AwardedVideoNotFetched();
        }

        public void InitializeSdk() {
            Debug.Log("Called: InitializeSdk");
            adController.InitializeSdk();
        }

        public void ShowBannerAd(bool bottom = true) {
            Debug.Log("Called: ShowBannerAd");
            adController.ShowBannerAd(bottom);
        }

        public void HideBannerAd() {
            Debug.Log("Called: HideBannerAd");
            adController.HideBannerAd();
            // Stops a pending retry from BannerAdLoadedCallbackFail, which would otherwise show
            // the banner again five seconds later.
            CancelInvoke("RetryBannerCall");
            bannerAdIsLoaded = false;
        }

        public void FetchVideoAd() {
            Debug.Log("Called: FetchVideoAd");
            adController.FetchVideoAd();
        }

        public void ShowInterstatialAd() {
            Debug.Log("Called: ShowInterstatialAd");
            adController.ShowInterstatialAd();
        }

        /// <summary>
        /// The argument is ignored.
        /// </summary>
        public void ShowInterstatialAd(string value) {
            ShowInterstatialAd();
        }

        public void HideInterstatialAd() {

            if (!videoAdIsLoaded) {
                return;
            }

            Debug.Log("Called: HideInterstatialAd");
            adController.HideInterstatialAd();
        }

        public void ShowAwardedVideo() {
            Debug.Log("Called: ShowAwardedVideo");

            adController.ShowAwardedVideo();
        }

        /// <summary>
        /// Stores value in lastPlaceAwardCalled, then shows the video.
        /// </summary>
        public void ShowAwardedVideo(string value) {
            lastPlaceAwardCalled = value;
            ShowAwardedVideo();
        }


        public void HideAwardedVideo() {
            Debug.Log("Called: HideAwardedVideo");

            adController.HideAwardedVideo();
        }

        /// <summary>
        /// Same as OpenTestSuit; the argument is ignored.
        /// </summary>
        public void OpenTestSuitCall(string value) {
            Debug.Log("Called: OpenTestSuit");
            adController.OpenTestSuit();
        }

        public void OpenTestSuit() {
            Debug.Log("Called: OpenTestSuit");
            adController.OpenTestSuit();
        }


        /// <summary>
        /// Answers from the backend, not from the bannerAdIsLoaded field that the callbacks below
        /// update.
        /// </summary>
        public bool BannerAdIsLoaded() {
            return adController.BannerAdIsLoaded();
        }

        public void BannerAdLoadedCallback(string value) {
            bannerAdIsLoaded = true;
        }

        /// <summary>
        /// Each failure schedules another attempt 5 seconds later, so attempts repeat until a load
        /// succeeds or the banner is hidden. Invoke finds the method by name, so renaming
        /// RetryBannerCall breaks the retry without an error.
        /// </summary>
        public void BannerAdLoadedCallbackFail(string value) {
            bannerAdIsLoaded = false;

            Invoke("RetryBannerCall", 5);
        }

        /// <summary>
        /// Always requests the bottom position, whatever position the first ShowBannerAd call used.
        /// </summary>
        private void RetryBannerCall() {
            adController.ShowBannerAd(true);
        }

        /// <summary>
        /// Raises only this object's event; unlike the backend handlers above, no native function
        /// is called.
        /// </summary>
        public void AwardedVideoCompleted() {
            if (OnIncentivizedComplete != null) {
                OnIncentivizedComplete();
            }
        }

        public void AwardedVideoCanceled() {
            if (OnIncentivizedIncomplete != null) {
                OnIncentivizedIncomplete();
            }
        }

        public bool AwardedVideoIsAvailable() {
            return adController.AwardedVideoIsAvailable();
        }
    }
}
