/*
 * Loads and shows Unity Ads rewarded videos and reports back to the GameAdHelper singleton. A
 * finished load calls VideoRecive, which makes the reward button available. A show that ends in
 * COMPLETED calls RewardToUser, while a skipped or unknown ending gives nothing. Every show,
 * completed or failed, starts a new load, which sets the ready state again once it finishes.
 */
using UnityEngine;
using UnityEngine.Advertisements;

namespace Game.Base
{
    public class UnityReward : IUnityAdsLoadListener, IUnityAdsShowListener
    {
        public void LoadRewardAd(string adUnitId)
        {
            Debug.Log("UnityReward LoadRewardAd placementId:"+ adUnitId);
            Advertisement.Load(adUnitId, this);
        }
        public void ShowRewardAd(string adUnitId)
        {
            Debug.Log("UnityReward ShowRewardAd placementId:" + adUnitId);
            Advertisement.Show(adUnitId, this);

        }

        public void OnUnityAdsAdLoaded(string placementId)
        {
            Debug.Log("UnityReward OnUnityAdsAdLoaded placementId:"+ placementId);
            Singleton<GameAdHelper>.instance.VideoRecive("unity");
        }

        /// <summary>
        /// A failed load never calls VideoRecive, so the reward stays unavailable until a later
        /// load succeeds.
        /// </summary>
        public void OnUnityAdsFailedToLoad(string placementId, UnityAdsLoadError error, string message)
        {
            Debug.Log("UnityReward OnUnityAdsFailedToLoad placementId:" + placementId);

        }

        public void OnUnityAdsShowClick(string placementId)
        {
            Debug.Log("UnityReward OnUnityAdsShowClick placementId:" + placementId);

        }

        public void OnUnityAdsShowComplete(string placementId, UnityAdsShowCompletionState showCompletionState)
        {
            Debug.Log("UnityReward OnUnityAdsShowComplete placementId:" + placementId);

            if(showCompletionState.Equals(UnityAdsShowCompletionState.COMPLETED)){   //看视频完成
                Singleton<GameAdHelper>.instance.RewardToUser("unity");
            }
            LoadRewardAd(placementId);

        }

        public void OnUnityAdsShowFailure(string placementId, UnityAdsShowError error, string message)
        {
            Debug.Log($"UnityReward OnUnityAdsShowFailure placementId:{placementId} error:{error} message:{message}");
            // PlayRewardVideo turned the button off; a new load turns it back on.
            LoadRewardAd(placementId);
        }

        public void OnUnityAdsShowStart(string placementId)
        {
            Debug.Log("UnityReward OnUnityAdsShowStart placementId:" + placementId);


        }

    }
}
