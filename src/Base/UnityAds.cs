/*
 * Chooses Unity Ads ids by platform, starts the Advertisements SDK with this component as its init
 * listener, and passes load and show requests to one interstitial, one reward and one banner
 * helper. Every load or show method checks _initSuccess, which only OnInitializationComplete sets
 * true. GameAdHelper gets this component from its own object and calls InitializeAds from
 * LoadUnityAd.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using Game.Proj;

namespace Game.Base
{
    public class UnityAds : MonoBehaviour, IUnityAdsInitializationListener
    {
        [SerializeField] private string _androidGameId;
        [SerializeField] private string _androidInterId;
        [SerializeField] private string _androidRewardId;
        [SerializeField] private string _androidBannerId;

        [SerializeField] private string _iOsGameId;
        [SerializeField] private string _iOsInterId;
        [SerializeField] private string _iOsRewardId;
        [SerializeField] private string _iOsBannerId;

        /// <summary>
        /// Passed to Advertisement.Initialize as the test-mode flag, so live ads are requested.
        /// </summary>
        private bool _testMode = false;

        private bool _enablePerPlacementMode = true;

        private string _gameId;

        private string _interId;
        private string _rewardId;
        private string _bannerId;

        private bool _initSuccess;

        /// <summary>
        /// One helper per ad type serves every load and show of that type and is its own load and
        /// show listener.
        /// </summary>
        private UnityInterstitial _unityInterstitial = new UnityInterstitial();
        private UnityReward _unityReward = new UnityReward();
        private UnityBanner _unityBanner = new UnityBanner();


        public void InitializeAds()
        {
            // Cleared first so that, during a re-init, load and show calls are dropped until the
            // new result arrives.
            _initSuccess = false;

            // Any platform other than iPhone, including the editor, uses the Android ids.
            _gameId = (Application.platform == RuntimePlatform.IPhonePlayer)
                ? _iOsGameId
                : _androidGameId;

            _interId = (Application.platform == RuntimePlatform.IPhonePlayer)
                ? _iOsInterId
                : _androidInterId;

            _rewardId = (Application.platform == RuntimePlatform.IPhonePlayer)
                ? _iOsRewardId
                : _androidRewardId;

            _bannerId = (Application.platform == RuntimePlatform.IPhonePlayer)
                ? _iOsBannerId
                : _androidBannerId;

            // Results arrive through OnInitializationComplete or OnInitializationFailed on this
            // listener; until then every Load/Show call below does nothing.
            Advertisement.Initialize(_gameId, _testMode, _enablePerPlacementMode, this);
        }

        public void OnInitializationComplete()
        {
            Debug.Log($"UnityAds OnInitializationComplete()......");
            _initSuccess = true;

            // Interstitial and reward are preloaded once init succeeds; the banner is loaded only
            // when LoadBanner is called.
            LoadInter();
            LoadReward();
        }
        public void OnInitializationFailed(UnityAdsInitializationError error, string message)
        {
            Debug.Log($"UnityAds OnInitializationFailed()......error:{error} message:{message}");
            // No retry happens here, so a failed init leaves all ad calls inert until
            // InitializeAds is called again.
            _initSuccess = false;
        }

        /// <summary>
        /// UnityBanner shows the banner from its load callback, so this call both loads and
        /// displays it.
        /// </summary>
        public void LoadBanner()
        {
            if (_initSuccess)
            {
                _unityBanner.LoadBanner(_bannerId);
            }
        }

        public void LoadInter()
        {
            if (_initSuccess)
            {
                _unityInterstitial.LoadInterAd(_interId);
            }
        }
        /// <summary>
        /// UnityInterstitial loads the placement again after each show or show failure, so the next
        /// call has an ad ready.
        /// </summary>
        public void ShowInter()
        {
            if (_initSuccess)
            {
                _unityInterstitial.ShowInterAd(_interId);
            }
        }

        public void LoadReward()
        {
            if (_initSuccess)
            {
                _unityReward.LoadRewardAd(_rewardId);
            }
        }
        /// <summary>
        /// PlayRewardVideo clears its reward flag before calling this; if the call is dropped, the
        /// flag stays off until a reward load succeeds.
        /// </summary>
        public void ShowReward()
        {
            if (_initSuccess)
            {
                _unityReward.ShowRewardAd(_rewardId);
            }
        }

    }
}
