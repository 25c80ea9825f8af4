/*
 * Runs the endless-mode HUD as a standalone MonoBehaviour wired to the event center. State
 * broadcasts toggle the root panel, hiding it on eTranMap and showing it on game over, while other
 * states leave it unchanged. Score events update the best and current score labels. An ad hint
 * node is shown for a duration given in milliseconds and then hidden by a coroutine. The
 * GameToMenu common event leaves for the store scene.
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
    public class UIViewGameEndless : MonoBehaviour
    {
        public GameObject m_uiRoot;
        public Text m_bestScore;
        public Text m_currentScore;
        public GameObject m_adHintNode;
        GameTranLayerState m_gameState;

        /// <summary>
        /// Each listener registered here has a matching removal in OnDestroy.
        /// </summary>
        protected virtual void Awake()
        {
            EventCenter.AddListener<CommonEventEnum>((int)EventDefine.EventCommon, CommonEvent);
            EventCenter.AddListener<GameTranLayerState>((int)EventDefine.EventShowOperLayer, ShowOperLayer);
            EventCenter.AddListener<int, int>((int)EventDefine.EventShowEndlessScore, ShowScore);
            EventCenter.AddListener<int>((int)EventDefine.EventShowAdHint, ShowAdHint);
        }

        protected virtual void OnDestroy()
        {
            Debug.Log("UIViewGame1 OnDestroy......");
            EventCenter.RemoveListener<CommonEventEnum>((int)EventDefine.EventCommon, CommonEvent);
            EventCenter.RemoveListener<GameTranLayerState>((int)EventDefine.EventShowOperLayer, ShowOperLayer);
            EventCenter.RemoveListener<int, int>((int)EventDefine.EventShowEndlessScore, ShowScore);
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
                    m_uiRoot.SetActive(true);
                }
            }

        }

        public void CommonEvent(CommonEventEnum eventType)
        {
            Debug.Log("UIViewGame1 CommonEvent:" + eventType.ToString());
            if (eventType == CommonEventEnum.GameToMenu)
            {
                // Leaving the game from this HUD always goes to the store scene.
                Singleton<SceneController>.instance.DirectLoadStoreScene();
            }
        }

        /// <summary>
        /// The first argument is the current score and the second the best; for example (120, 300)
        /// shows best "300" and current "120".
        /// </summary>
        void ShowScore(int currentScore, int historyMaxScore)
        {
            if (m_bestScore != null)
            {
                m_bestScore.text = string.Format("{0}", historyMaxScore);
            }
            if(m_currentScore != null)
            {
                m_currentScore.text = string.Format("{0}", currentScore);
            }
        }

        private void ShowAdHint(int delayTime)
        {
            if (m_adHintNode)
            {
                m_adHintNode.SetActive(true);
                // Each call starts its own timer, so with overlapping calls the first timer to
                // finish hides the node.
                StartCoroutine(HideAdHint(delayTime));
            }
        }

        IEnumerator HideAdHint(int delayTime)
        {
            // Milliseconds to seconds: 1500 gives 1.5 s.
            float delayTimeDuring = delayTime * 1.0f / 1000;
            yield return new WaitForSeconds(delayTimeDuring);
            // The node is checked again because it may have been destroyed during the wait.
            if (m_adHintNode)
            {
                m_adHintNode.SetActive(false);
            }
        }
    }

}
