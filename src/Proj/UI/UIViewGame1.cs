/*
 * Extends the base game view's reaction to state broadcasts with result panels for both outcomes.
 * On a level pass it shows the middle panel and next button, hides reset, and sets the localized
 * "gamewin" text. It then starts the win ad and animation group. Game over does the reverse with
 * "gameover" and the fail ad. It also drives a finger hint from EventGameShowHint, which carries a
 * show type and a position.
 */
using UnityEngine;
using Game.Base;
using Game.Proj.Data;
using Game.Proj.Manager;
using Game.Proj.Game;

namespace Game.Proj.UI
{
    public class UIViewGame1 : UIViewGame
    {
        /// <summary>
        /// Optional; while it is null, ShowFinger does nothing.
        /// </summary>
        public GameObject m_fingerHint;
        public Animation m_fingerAnimation;

        protected override void Awake()
        {
            base.Awake();

            // Paired with the removal in OnDestroy so the handler never runs on a destroyed view.
            EventCenter.AddListener<int, Vector3>((int)EventDefine.EventGameShowHint, ShowFinger);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            EventCenter.RemoveListener<int, Vector3>((int)EventDefine.EventGameShowHint, ShowFinger);
        }

        public override void ShowOperLayer(GameTranLayerState gameTranLayerState)
        {
            // The base runs first, and the branches below then override the visibility it set for
            // these two states.
            base.ShowOperLayer(gameTranLayerState);

            if (GameTranLayerState.eTranGameLevelPass == gameTranLayerState)
            {
                if (middleOperation)
                {
                    middleOperation.SetActive(true);
                }
                if (resetButton)
                {
                    resetButton.SetActive(false);
                }
                if (nextButton)
                {
                    nextButton.SetActive(true);
                }
                if (gameResultText)
                {
                    LanguageParam param = Singleton<LanguageInfo>.instance.getInfo("gamewin");
                    gameResultText.text = param.value;
                    // A font size of 0 or less keeps the size set on the Text component.
                    if (param.fontSize > 0)
                    {
                        gameResultText.fontSize = param.fontSize;
                    }
                }
                UpdateAdDelay(AdParam.eGameAdWin, 0.8f);
                EventCenter.Broadcast((int)EventDefine.EventAnimationGroup, AnimationGroup.GameWin);
            }
            else if (GameTranLayerState.eTranGameOver == gameTranLayerState)
            {
                if (middleOperation)
                {
                    middleOperation.SetActive(true);
                }
                if (resetButton)
                {
                    resetButton.SetActive(true);
                }
                if (nextButton)
                {
                    nextButton.SetActive(false);
                }
                if (gameResultText)
                {
                    LanguageParam param = Singleton<LanguageInfo>.instance.getInfo("gameover");
                    gameResultText.text = param.value;
                    if (param.fontSize > 0)
                    {
                        gameResultText.fontSize = param.fontSize;
                    }
                }
                UpdateAdDelay(AdParam.eGameAdFail, 0.8f);
                EventCenter.Broadcast((int)EventDefine.EventAnimationGroup, AnimationGroup.GameOver);
            }
        }

        /// <summary>
        /// Show type codes: 0 and 3 hide the finger, 1 shows it where it is, and 2 moves it to
        /// showPos in local space and restarts its clip; any other value changes nothing.
        /// </summary>
        public void ShowFinger(int showType, Vector3 showPos)
        {
            if (m_fingerHint == null)
            {
                return;
            }
            if (showType == 0)
            {
                m_fingerHint.SetActive(false);
            }
            else if (showType == 1)
            {
                m_fingerHint.SetActive(true);
            }
            else if (showType == 2)
            {
                m_fingerHint.SetActive(true);
                m_fingerHint.transform.localPosition = showPos;
                if (m_fingerAnimation)
                {
                    // Stopping before Play makes the "FingerHint" clip start over even if it is
                    // already playing.
                    m_fingerAnimation.Stop();
                    m_fingerAnimation.Play("FingerHint");
                }
            }
            else if (showType == 3)
            {
                m_fingerHint.SetActive(false);
            }
        }
    }

}
