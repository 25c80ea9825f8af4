/*
 * Wraps the Unity Ads banner API. LoadBanner places the banner at the bottom centre, stores the ad
 * unit id and starts the load, and the load callback shows the banner at once under that stored
 * id. Load errors are only logged.
 */
using UnityEngine;
using UnityEngine.Advertisements;

namespace Game.Base
{
    public class UnityBanner
    {
        /// <summary>
        /// Set in LoadBanner; ShowBanner relies on it, so it must follow a LoadBanner call.
        /// </summary>
        string _adUnitId;

        public void LoadBanner(string adUnitId)
        {
            Advertisement.Banner.SetPosition(BannerPosition.BOTTOM_CENTER);

            BannerLoadOptions options = new BannerLoadOptions
            {
                loadCallback = OnBannerLoaded,
                errorCallback = OnBannerError
            };

            _adUnitId = adUnitId;

            Advertisement.Banner.Load(adUnitId, options);
        }

        void OnBannerLoaded()
        {
            Debug.Log("Banner loaded");
            ShowBanner();
        }

        void OnBannerError(string message)
        {
            Debug.Log($"Banner Error: {message}");
        }

        public void ShowBanner()
        {
            BannerOptions options = new BannerOptions
            {
                clickCallback = OnBannerClicked,
                hideCallback = OnBannerHidden,
                showCallback = OnBannerShown
            };

            Advertisement.Banner.Show(_adUnitId, options);
        }

        public void HideBanner()
        {
            Advertisement.Banner.Hide();
        }

        void OnBannerClicked() { }
        void OnBannerShown() { }
        void OnBannerHidden() { }
    }
}
