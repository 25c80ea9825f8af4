/*
 * Loads scenes either directly, optionally remembering the current scene to return to, or behind a
 * fade. In a fade, the screen goes opaque, the active scene is unloaded, the new one is loaded
 * additively and made active, and the screen fades back. isFading and isSwitching reject
 * overlapping requests. EventCenter broadcasts mark the moments before the unload and after the
 * load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using Game.Base;
using Game.Proj.UI;

namespace Game.Proj.Manager
{
    public class SceneController : Singleton<SceneController>
    {
        public CanvasGroup faderCanvasGroup;

        private bool isFading;

        /// <summary>
        /// Set from a fade-and-load request until the new scene has faded in, so the unload and
        /// load between the two fades are covered too.
        /// </summary>
        private bool isSwitching;

        /// <summary>
        /// An empty name means nothing is stored. SetStoreScene ignores empty names, so a stored
        /// name can be replaced but never cleared.
        /// </summary>
        private string m_storeLoadSceneName = "";

        public void DirectLoadScene(string sceneName, bool store = false)
        {
            if (store)
            {
                SetStoreScene(SceneManager.GetActiveScene().name);
            }
            Debug.Log("SceneController DirectLoadScene:" + sceneName);
            SceneManager.LoadScene(sceneName);
        }

        public void SetStoreScene(string sceneName)
        {
            if(sceneName.Length > 0)
            {
                m_storeLoadSceneName = sceneName;
            }
        }

        public void DirectLoadStoreScene()
        {
            if (m_storeLoadSceneName.Length > 0)
            {
                SceneManager.LoadScene(m_storeLoadSceneName);
            }
        }

        public void FadeAndLoadScene(string sceneName, float fadeDuration)
        {
            // A second request during a fade or a switch is dropped, not queued.
            if (!isFading && !isSwitching)
                StartCoroutine(FadeAndSwitchScenes(sceneName, fadeDuration));
        }

        IEnumerator FadeAndSwitchScenes(string sceneName, float fadeDuration)
        {
            isSwitching = true;
            yield return StartCoroutine(Fade(1f, fadeDuration));

            // Listeners get the target scene name while the old scene still exists.
            EventCenter.Broadcast((int)EventDefine.EventAsyncSceneBeforeUnload, sceneName);

            yield return SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene().buildIndex);

            yield return StartCoroutine(LoadSceneAndSetActive(sceneName));

            EventCenter.Broadcast((int)EventDefine.EventAsyncSceneAfterLoad, sceneName);

            yield return StartCoroutine(Fade(0f, fadeDuration));
            isSwitching = false;
        }

        IEnumerator LoadSceneAndSetActive(string sceneName)
        {
            yield return SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);

            // The additively loaded scene is last in the scene list. It is made active so the next
            // switch unloads it.
            SceneManager.SetActiveScene(SceneManager.GetSceneAt(SceneManager.sceneCount - 1));
        }

        public void FadeScene(float fadeDuration, float startAlpha)
        {
            // Durations of 0.01 or less are skipped, which keeps the divisor in Fade away from
            // zero.
            if (faderCanvasGroup == null || fadeDuration <= 0.01f)
                return;

            faderCanvasGroup.alpha = startAlpha;
            StartCoroutine(Fade(0f, fadeDuration));
        }

        IEnumerator Fade(float finalAlpha, float fadeDuration)
        {
            // With no fader the coroutine just waits a frame, so the switch still goes ahead.
            if (faderCanvasGroup != null)
            {
                isFading = true;

                faderCanvasGroup.blocksRaycasts = true;

                // The speed is fixed so the fade takes fadeDuration from any starting alpha. For
                // example, alpha 0 to 1 over 0.5 s moves 2 per second.
                float fadeSpeed = Mathf.Abs(faderCanvasGroup.alpha - finalAlpha) / fadeDuration;

                while (!Mathf.Approximately(faderCanvasGroup.alpha, finalAlpha))
                {
                    faderCanvasGroup.alpha = Mathf.MoveTowards(faderCanvasGroup.alpha, finalAlpha, fadeSpeed * Time.deltaTime);
                    yield return null;
                }

                isFading = false;

                faderCanvasGroup.blocksRaycasts = false;
            }
            yield return null;
        }
    }
}
