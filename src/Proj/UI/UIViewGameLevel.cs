/*
 * Runs the level-mode HUD. It listens for state broadcasts, progress, next-level requests, ad
 * hints and common events. eTranMap hides the root panel. Game over shows it with the over text
 * and reset button, and a level pass shows it with the win text and next button. A next-level
 * request moves to the following level only if it is unlocked, and moves to the store scene once
 * the chapter is finished.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Game.Base;
using Game.Proj.Data;
using Game.Proj.Manager;
using Game.Proj.Game;

namespace Game.Proj.UI
{
    public class UIViewGameLevel : MonoBehaviour
    {
        public GameObject m_uiRoot;

        public Text m_gameProgress;
        public GameObject m_gameWinText;
        public GameObject m_gameOverText;
        public GameObject m_resetBtn;
        public GameObject m_nextBtn;
        public GameObject m_adHintNode;
        GameTranLayerState m_gameState;

        /// <summary>
        /// Every listener added here is removed in OnDestroy with the same handler.
        /// </summary>
        protected virtual void Awake()
        {
            EventCenter.AddListener<CommonEventEnum>((int)EventDefine.EventCommon, CommonEvent);
            EventCenter.AddListener<GameTranLayerState>((int)EventDefine.EventShowOperLayer, ShowOperLayer);
            EventCenter.AddListener<int>((int)EventDefine.EventLevelProgress, ShowProgress);
            EventCenter.AddListener((int)EventDefine.EventGameNext, GameNextLevel);
            EventCenter.AddListener<int>((int)EventDefine.EventShowAdHint, ShowAdHint);
        }

        protected virtual void OnDestroy()
        {
            Debug.Log("UIViewGame1 OnDestroy......");
            EventCenter.RemoveListener<CommonEventEnum>((int)EventDefine.EventCommon, CommonEvent);
            EventCenter.RemoveListener<GameTranLayerState>((int)EventDefine.EventShowOperLayer, ShowOperLayer);
            EventCenter.RemoveListener<int>((int)EventDefine.EventLevelProgress, ShowProgress);
            EventCenter.RemoveListener((int)EventDefine.EventGameNext, GameNextLevel);
            EventCenter.RemoveListener<int>((int)EventDefine.EventShowAdHint, ShowAdHint);
        }

        public virtual void ShowOperLayer(GameTranLayerState gameTranLayerState)
        {
            m_gameState = gameTranLayerState;
            if (GameTranLayerState.eTranMap == gameTranLayerState)
            {
                if (m_uiRoot != null)
                {
                    m_uiRoot.SetActive(false);
                }

            }
            else if (GameTranLayerState.eTranGameOver == gameTranLayerState)
            {
                if (m_uiRoot != null)
                {
                    // The child toggles run only inside the root check, so a missing root leaves
                    // every result element untouched.
                    m_uiRoot.SetActive(true);
                    //重置按钮
                    if (m_gameWinText)
                    {
                        m_gameWinText.SetActive(false);
                    }
                    if (m_nextBtn)
                    {
                        m_nextBtn.SetActive(false);
                    }
                    if (m_gameOverText)
                    {
                        m_gameOverText.SetActive(true);
                    }
                    if (m_resetBtn)
                    {
                        m_resetBtn.SetActive(true);
                    }

                }

            }
            else if (GameTranLayerState.eTranGameLevelPass == gameTranLayerState)
            {
                if (m_uiRoot != null)
                {
                    // Exact mirror of the game-over branch: win text and next shown, over text and
                    // reset hidden.
                    m_uiRoot.SetActive(true);
                    if (m_gameWinText)
                    {
                        m_gameWinText.SetActive(true);
                    }
                    if (m_nextBtn)
                    {
                        m_nextBtn.SetActive(true);
                    }
                    if (m_gameOverText)
                    {
                        m_gameOverText.SetActive(false);
                    }
                    if (m_resetBtn)
                    {
                        m_resetBtn.SetActive(false);
                    }
                }
            }
        }

        public void CommonEvent(CommonEventEnum eventType)
        {
            Debug.Log("UIViewGame1 CommonEvent:" + eventType.ToString());
            if (eventType == CommonEventEnum.GameToMenu)
            {
                Singleton<SceneController>.instance.DirectLoadStoreScene();
            }
        }

        private void ShowProgress(int progress)
        {
            if (m_gameProgress)
            {
                // Progress is shown as a whole percentage, for example 75 becomes "75%".
                m_gameProgress.text = string.Format("{0}%", progress);
            }
        }

        private void GameNextLevel()
        {
            Debug.Log("UIViewGame1 GameNextLevel......");
            GameChapter gameChapter = DataManager.GetInstance().currentGameChapter;
            int currentLevelIndex = DataManager.GetInstance().currentLevelIndex;
            currentLevelIndex++;
            // Level indices here are 1-based, matching the ids the menu stores.
            int maxPassLevel = GameSaveDataManager.GetInstance().getMaxPassLevel(gameChapter);

            Debug.Log("UIViewGame1 GameNextLevel nextLevel:" + currentLevelIndex + " maxPassLevel:" + maxPassLevel);
            // The next level may be at most one above the highest passed. Example: current 4
            // becomes 5; maxPassLevel 3 gives 5 > 4 and nothing happens, while maxPassLevel 4
            // allows it.
            if (currentLevelIndex > maxPassLevel + 1)
            {
                return;
            }

            // Past the chapter's last level (for example next 21 with chapterLevelCnt 20), the
            // player goes to the store scene instead.
            if (gameChapter.chapterLevelCnt >= currentLevelIndex)
            {
                string sceneName = gameChapter.gameScene;
                // The new index is stored before the scene load so the next scene reads the
                // advanced level.
                DataManager.GetInstance().currentLevelIndex = currentLevelIndex;
                if (Singleton<ReviewHelper>.instance)
                {
                    // The review call is made only when a ReviewHelper instance exists.
                    Singleton<ReviewHelper>.instance.DoReview(true);
                }
                DoLoadNext(sceneName);
            }
            else
            {
                Singleton<SceneController>.instance.DirectLoadStoreScene();
            }
        }

        /// <summary>
        /// Virtual so a subclass can change how the next level is entered; by default the chapter's
        /// scene is loaded again with the flag false.
        /// </summary>
        protected virtual void DoLoadNext(string sceneName)
        {
            Singleton<SceneController>.instance.DirectLoadScene(sceneName, false);
        }

        private void ShowAdHint(int delayTime)
        {
            if (m_adHintNode)
            {
                m_adHintNode.SetActive(true);
                StartCoroutine(HideAdHint(delayTime));
            }
        }

        IEnumerator HideAdHint(int delayTime)
        {
            // Converts the millisecond delay to seconds; 2000 waits 2 s.
            float delayTimeDuring = delayTime * 1.0f / 1000;
            yield return new WaitForSeconds(delayTimeDuring);
            if (m_adHintNode)
            {
                m_adHintNode.SetActive(false);
            }

        }

    }

}
