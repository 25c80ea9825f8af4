/*
 * Adds a win panel to the base game view for a level pass only: it shows the middle panel and next
 * button, sets the localized "gamewin" text, and starts the win ad and the GameWin animation
 * group. The reset button and every other state are left as the base set them.
 */
using UnityEngine;
using Game.Base;
using Game.Proj.Data;
using Game.Proj.Manager;
using Game.Proj.Game;

namespace Game.Proj.UI
{
    public class UIViewGame2 : UIViewGame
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
                    // Only a positive font size from the language entry replaces the component's
                    // own size.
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
