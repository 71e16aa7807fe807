/*
 * Declares the contract for an ad integration: initializing an SDK, showing or hiding banner,
 * interstitial and rewarded video ads, querying availability, and events reporting video and
 * reward outcomes.
 */
using System;

namespace Telrolin.External
{
    public interface IAdsController
    {
        event Action OnVideoStartedEvent;
        event Action OnVideoEndedEvent;
        event Action OnIncentivizedComplete;
        event Action OnIncentivizedIncomplete;
        event Action OnIncentivizedNotFetched;

        void InitializeSdk();
        /// <summary>
        /// Callers that omit the argument get bottom set to true.
        /// </summary>
        void ShowBannerAd(bool bottom = true);
        void HideBannerAd();
        void FetchVideoAd();
        void ShowInterstatialAd();
        void HideInterstatialAd();
        void ShowAwardedVideo();
        void HideAwardedVideo();
        void OpenTestSuit();

        bool BannerAdIsLoaded();
        bool AwardedVideoIsAvailable();
    }
}
