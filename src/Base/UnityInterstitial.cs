/*
 * Loads and shows Unity Ads interstitials, passing itself as the listener for both load and show
 * events, so the SDK calls back into this object. Load results are only logged. Both show
 * outcomes, completion and failure, reload the same placement, so after any show attempt a new ad
 * is on its way. Showing succeeds only for a placement id that has been loaded first.
 */
using UnityEngine;
using UnityEngine.Advertisements;

namespace Game.Base
{
    public class UnityInterstitial  : IUnityAdsLoadListener, IUnityAdsShowListener
    {
        public void LoadInterAd(string adUnitId)
        {
            Debug.Log("UnityInterstitial LoadInterAd placementId:"+ adUnitId);
            Advertisement.Load(adUnitId, this);
        }
        public void ShowInterAd(string adUnitId)
        {
            Debug.Log("UnityInterstitial ShowInterAd placementId:" + adUnitId);
            Advertisement.Show(adUnitId, this);
        }

        public void OnUnityAdsAdLoaded(string placementId)
        {
            Debug.Log("UnityInterstitial OnUnityAdsAdLoaded placementId:"+ placementId);
        }

        public void OnUnityAdsFailedToLoad(string placementId, UnityAdsLoadError error, string message)
        {
            Debug.Log("UnityInterstitial OnUnityAdsFailedToLoad placementId:" + placementId);

        }

        public void OnUnityAdsShowClick(string placementId)
        {
            Debug.Log("UnityInterstitial OnUnityAdsShowClick placementId:" + placementId);

        }

        public void OnUnityAdsShowComplete(string placementId, UnityAdsShowCompletionState showCompletionState)
        {
            Debug.Log("UnityInterstitial OnUnityAdsShowComplete placementId:" + placementId);

            // Reloads after each show whatever the completion state, so the next show has an ad
            // ready; failed loads do not reload.
            LoadInterAd(placementId);

        }

        /// <summary>
        /// A failed show also reloads, so one bad attempt does not leave the placement without an
        /// ad.
        /// </summary>
        public void OnUnityAdsShowFailure(string placementId, UnityAdsShowError error, string message)
        {
            Debug.Log($"UnityInterstitial OnUnityAdsShowFailure placementId:{placementId} error:{error} message:{message}");
            LoadInterAd(placementId);
        }

        public void OnUnityAdsShowStart(string placementId)
        {
            Debug.Log("UnityInterstitial OnUnityAdsShowStart placementId:" + placementId);

        }

    }
}
