/*
 * Switches between play mode (1) and edit mode (2) and shows the current mode on a UI label. It
 * also slides an edit panel in or out with its Animation clips.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Base;

namespace Game.Proj.Game
{
    public class EditCommon : Singleton<EditCommon>
    {
        public Text gameState;

        protected int gameMode = 1;

        private bool isShow;

        protected virtual void Start()
        {
            Debug.Log("EditCommon Start......");
            isShow = false;
        }

        /// <summary>
        /// The label shows the mode just entered. Any gameMode other than 1 or 2 is left unchanged.
        /// </summary>
        public virtual void GameStateChange()
        {
            if (gameMode == 1)
            {
                gameMode = 2;
                gameState.text = "编辑";
            }
            else if (gameMode == 2)
            {
                gameMode = 1;
                gameState.text = "游戏";
            }
        }

        public bool IsEditeModel()
        {
            if (gameMode == 1)
                return false;
            else
                return true;
        }

        /// <summary>
        /// isShow starts false in Start, so the first call plays EditIn.
        /// </summary>
        public void ShowClick()
        {
            if (isShow)
            {
                isShow = false;
                GetComponent<Animation>().Play("EditOut");
            }
            else
            {
                isShow = true;
                GetComponent<Animation>().Play("EditIn");
            }
        }

    }
}
