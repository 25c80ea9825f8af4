/*
 * Responds to the pass state on top of the base view by showing the middle panel and next button,
 * filling in the localized "gamewin" text, and triggering the win ad and the GameWin animation
 * group. Any other state gets only the base behaviour.
 */
using UnityEngine;
using Game.Base;
using Game.Proj.Data;
using Game.Proj.Manager;
using Game.Proj.Game;

namespace Game.Proj.UI
{
    public class UIViewGame3 : UIViewGame
    {
        public override void ShowOperLayer(GameTranLayerState gameTranLayerState)
        {
            base.ShowOperLayer(gameTranLayerState);

            if (GameTranLayerState.eTranGameLevelPass == gameTranLayerState)
            {
                if (middleOperation)
                {
                    middleOperation.SetActive(true);
                }
                if (nextButton)
                {
                    nextButton.SetActive(true);
                }
                if (gameResultText)
                {
                    LanguageParam param = Singleton<LanguageInfo>.instance.getInfo("gamewin");
                    gameResultText.text = param.value;
                    // A font size of 0 or less in the language entry leaves the text's current
                    // size unchanged.
                    if (param.fontSize > 0)
                    {
                        gameResultText.fontSize = param.fontSize;
                    }
                }
                UpdateAdDelay(AdParam.eGameAdWin, 0.8f);
                EventCenter.Broadcast((int)EventDefine.EventAnimationGroup, AnimationGroup.GameWin);
            }
        }
    }

}
