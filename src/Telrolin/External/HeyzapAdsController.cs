/*
 * Implements IAdsController on the Heyzap SDK. InitializeSdk starts the SDK, registers display
 * listeners for interstitial, rewarded and banner ads, and fetches the first rewarded video. The
 * listeners turn Heyzap state strings into this class's events and pause all game audio while ad
 * audio plays. Banner results are not kept here; BannerAdListener passes them to the persistent
 * AdsController object found by name.
 */
namespace Telrolin.External {

    using Heyzap;
    using System;
    using UnityEngine;
    public class HeyzapAdsController : IAdsController {

        public event Action OnVideoStartedEvent;
        public event Action OnVideoEndedEvent;
        public event Action OnIncentivizedComplete;
        public event Action OnIncentivizedIncomplete;
        public event Action OnIncentivizedNotFetched;

        public void InitializeSdk() {
            Debug.Log("Initialize Ads Sdk");
            HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);

            HZInterstitialAd.SetDisplayListener(InterstatialListener);
            HZIncentivizedAd.SetDisplayListener(IncentivizedListener);
            HZBannerAd.SetDisplayListener(BannerAdListener);

            // Starts loading a rewarded video so that a later ShowAwardedVideo can find one ready.
            FetchVideoAd();
        }

        /// <summary>
        /// Each state is checked separately rather than with else-if, and one call matches at most
        /// one of the four strings.
        /// </summary>
        private void IncentivizedListener(string state, string tag) {

            if (state.Equals("incentivized_result_complete")) {
                Debug.Log("Heyzap: incentivized_result_complete");

                if (OnIncentivizedComplete != null) {
                    OnIncentivizedComplete();
                }

            }

            if (state.Equals("incentivized_result_incomplete")) {
                Debug.Log("Heyzap: incentivized_result_incomplete");

                if (OnIncentivizedIncomplete != null) {
                    OnIncentivizedIncomplete();
                }

            }

            if (state.Equals("audio_starting")) {
                Debug.Log("Video Ad Started");

                if(OnVideoStartedEvent != null) {
                    OnVideoStartedEvent();
                }

                // Pauses all Unity audio for the ad; the audio_finished branch undoes it.
                AudioListener.pause = true;
            }
            if (state.Equals("audio_finished")) {
                Debug.Log("Video Ad Finished");

                if (OnVideoEndedEvent != null) {
                    OnVideoEndedEvent();
                }

                AudioListener.pause = false;
            }
        }

        /// <summary>
        /// Handles only the audio states; rewarded result strings are not checked for
        /// interstitials.
        /// </summary>
        private void InterstatialListener(string state, string tag) {

            if (state.Equals("audio_starting")) {
                Debug.Log("Video Ad Started");

                if (OnVideoStartedEvent != null) {
                    OnVideoStartedEvent();
                }

                AudioListener.pause = true;
            }
            if (state.Equals("audio_finished")) {
                Debug.Log("Video Ad Finished");

                if (OnVideoEndedEvent != null) {
                    OnVideoEndedEvent();
                }

                AudioListener.pause = false;
            }
        }

        public void ShowBannerAd(bool bottom = true) {

            // true puts the banner at the bottom, false at the top.
            var showOptions = new HZBannerShowOptions() {
                Position = (bottom) ? HZBannerShowOptions.POSITION_BOTTOM : HZBannerShowOptions.POSITION_TOP
            };

            HZBannerAd.ShowWithOptions(showOptions);
        }

        public void HideBannerAd() {
            HZBannerAd.Hide();
        }

        public void FetchVideoAd() {
            HZIncentivizedAd.Fetch();
        }

        public void ShowInterstatialAd() {
            HZInterstitialAd.Show();
        }

        /// <summary>
        /// Only logs; no Heyzap call is made.
        /// </summary>
        public void HideInterstatialAd() {
            Debug.Log("HideInterstatialAd: Not Available fro HEYZAP");
        }

        public void ShowAwardedVideo() {

            // When no video is ready, OnIncentivizedNotFetched is raised at once and a new fetch
            // starts, so a later call may succeed.
            if (HZIncentivizedAd.IsAvailable()) {
                Debug.Log("Award video called");
                HZIncentivizedAd.Show();
            }
            else {
                Debug.Log("Award fetch called");

                if (OnIncentivizedNotFetched != null) {
                    OnIncentivizedNotFetched();
                }

                HZIncentivizedAd.Fetch();
            }

        }

        public bool AwardedVideoIsAvailable() {

            // Same check ShowAwardedVideo uses before showing.
            return HZIncentivizedAd.IsAvailable();

        }

        public void HideAwardedVideo() {
            Debug.Log("Not Implemented");
        }

        public void OpenTestSuit() {
            HeyzapAds.ShowMediationTestSuite();
        }

        /// <summary>
        /// Same state mapping as IncentivizedListener, keyed on callback; network goes only into
        /// the log.
        /// </summary>
        public void HeyzapNetworkListener(string network, string callback) {
            Debug.Log("Heyzap network: " + network + " did receive callback: " + callback);

            if (callback == "audio_starting") {
                Debug.Log("Video Ad Started");

                if (OnVideoStartedEvent != null) {
                    OnVideoStartedEvent();
                }

                AudioListener.pause = true;
            }
            else if (callback == "audio_finished") {
                Debug.Log("Video Ad Finished");

                if (OnVideoEndedEvent != null) {
                    OnVideoEndedEvent();
                }

                AudioListener.pause = false;
            }

            if (callback.Equals("incentivized_result_complete")) {
                Debug.Log("Heyzap: incentivized_result_complete");

                if (OnIncentivizedComplete != null) {
                    OnIncentivizedComplete();
                }

            }

            if (callback.Equals("incentivized_result_incomplete")) {
                Debug.Log("Heyzap: incentivized_result_incomplete");

                if (OnIncentivizedIncomplete != null) {
                    OnIncentivizedIncomplete();
                }

            }
        }

        /// <summary>
        /// Passes banner state to the AdsController object; nothing happens if that object is
        /// missing or inactive.
        /// </summary>
        private void BannerAdListener(string state, string tag) {

            Debug.Log("banner listener: " + "state = " + state + " tag = " + tag);


            // For loaded or show, BannerAdLoadedCallback runs twice, once through SendMessage and
            // once through the component; it only sets bannerAdIsLoaded to true, so the second
            // call changes nothing further.
            if (state == "loaded" || state == "show") {
                GameObject myLoader = GameObject.Find("AdsController");
                if (myLoader && myLoader.activeInHierarchy) {
                    myLoader.SendMessage("BannerAdLoadedCallback", string.Empty);
                }
            }

            if (state == "loaded" || state == "show") {
                GameObject myLoader = GameObject.Find("AdsController");
                if (myLoader && myLoader.activeInHierarchy) {

                    AdsController myController = myLoader.GetComponent<AdsController>();
                    myController.BannerAdLoadedCallback(null);
                }
            }

            // An error starts AdsController's five-second banner retry.
            if (state == "error") {
                GameObject myLoader = GameObject.Find("AdsController");
                if (myLoader && myLoader.activeInHierarchy) {

                    AdsController myController = myLoader.GetComponent<AdsController>();
                    myController.BannerAdLoadedCallbackFail(null);
                }
            }
        }

        /// <summary>
        /// Returns a constant false; banner load state reaches AdsController only through
        /// BannerAdListener.
        /// </summary>
        public bool BannerAdIsLoaded() {
            return false;
        }
    }
}
