// Stand-in for the Unity engine's ads SDK (Unity Ads), written for this project: it initializes, loads and shows at once, reports every shown
// ad as completed, and logs each call. Calls made before initialization, or a show of an ad not loaded, fail through
// the listener.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum UnityAdsInitializationError { INVALID_ARGUMENT }
    public enum UnityAdsLoadError { NOT_INITIALIZED, INVALID_ARGUMENT }
    public enum UnityAdsShowError { NOT_INITIALIZED, NOT_READY }
    public enum UnityAdsShowCompletionState { COMPLETED }
    public enum BannerPosition { BOTTOM_CENTER }

    public interface IUnityAdsInitializationListener
    {
        void OnInitializationComplete();
        void OnInitializationFailed(UnityAdsInitializationError error, string message);
    }

    public interface IUnityAdsLoadListener
    {
        void OnUnityAdsAdLoaded(string placementId);
        void OnUnityAdsFailedToLoad(string placementId, UnityAdsLoadError error, string message);
    }

    public interface IUnityAdsShowListener
    {
        void OnUnityAdsShowFailure(string placementId, UnityAdsShowError error, string message);
        void OnUnityAdsShowStart(string placementId);
        void OnUnityAdsShowClick(string placementId);
        void OnUnityAdsShowComplete(string placementId, UnityAdsShowCompletionState showCompletionState);
    }

    public class BannerLoadOptions
    {
        public Action loadCallback;
        public Action<string> errorCallback;
    }

    public class BannerOptions
    {
        public Action clickCallback;
        public Action hideCallback;
        public Action showCallback;
    }

    public static class Advertisement
    {
        static bool s_initialized;
        static readonly HashSet<string> s_loaded = new HashSet<string>();

        public static void Initialize(string gameId, bool testMode, bool enablePerPlacementMode, IUnityAdsInitializationListener initializationListener)
        {
            Debug.Log("Ads: initialize " + gameId + (testMode ? " (test mode)" : ""));
            if (string.IsNullOrEmpty(gameId))
            {
                initializationListener?.OnInitializationFailed(UnityAdsInitializationError.INVALID_ARGUMENT, "empty game id");
                return;
            }
            s_initialized = true;
            initializationListener?.OnInitializationComplete();
        }

        public static void Load(string placementId, IUnityAdsLoadListener loadListener)
        {
            Debug.Log("Ads: load " + placementId);
            if (!s_initialized) loadListener?.OnUnityAdsFailedToLoad(placementId, UnityAdsLoadError.NOT_INITIALIZED, "Unity Ads is not initialized");
            else if (string.IsNullOrEmpty(placementId)) loadListener?.OnUnityAdsFailedToLoad(placementId, UnityAdsLoadError.INVALID_ARGUMENT, "empty placement id");
            else
            {
                s_loaded.Add(placementId);
                // Loads succeed at once here; in Unity Ads the listener is called after the ad is
                // fetched.
                loadListener?.OnUnityAdsAdLoaded(placementId);
            }
        }

        public static void Show(string placementId, IUnityAdsShowListener showListener)
        {
            Debug.Log("Ads: show " + placementId);
            if (!s_initialized) showListener?.OnUnityAdsShowFailure(placementId, UnityAdsShowError.NOT_INITIALIZED, "Unity Ads is not initialized");
            else if (placementId == null || !s_loaded.Remove(placementId)) showListener?.OnUnityAdsShowFailure(placementId, UnityAdsShowError.NOT_READY, "no ad loaded for " + placementId);
            else
            {
                // Start and completion come at once and always as COMPLETED; in Unity Ads they
                // follow playback and can report SKIPPED.
                showListener?.OnUnityAdsShowStart(placementId);
                showListener?.OnUnityAdsShowComplete(placementId, UnityAdsShowCompletionState.COMPLETED);
            }
        }

        public static class Banner
        {
            static string s_loadedBanner;
            static BannerOptions s_shown;

            /// <summary>
            /// Only logs; in Unity Ads it places the banner.
            /// </summary>
            public static void SetPosition(BannerPosition position) { Debug.Log("Ads: banner position " + position); }

            public static void Load(string placementId, BannerLoadOptions options)
            {
                Debug.Log("Ads: banner load " + placementId);
                if (!s_initialized) { options?.errorCallback?.Invoke("Unity Ads is not initialized"); return; }
                if (string.IsNullOrEmpty(placementId)) { options?.errorCallback?.Invoke("empty placement id"); return; }
                s_loadedBanner = placementId;
                options?.loadCallback?.Invoke();
            }

            public static void Show(string placementId, BannerOptions options)
            {
                Debug.Log("Ads: banner show " + placementId);
                if (!s_initialized || placementId == null || placementId != s_loadedBanner) { Debug.Log("Ads: banner " + placementId + " is not loaded"); return; }
                s_shown = options ?? new BannerOptions();
                s_shown.showCallback?.Invoke();
            }

            public static void Hide()
            {
                Debug.Log("Ads: banner hide");
                BannerOptions shown = s_shown;
                s_shown = null;
                shown?.hideCallback?.Invoke();
            }
        }
    }
}
