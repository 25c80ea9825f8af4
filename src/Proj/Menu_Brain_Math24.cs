/*
 * Shows the brain pack sub-menu and routes its clicks to the next scene. In Start it plays the
 * enter animation and fills each assigned label with that game's pass info from DataManager. Awake
 * registers for EventStartGameMenu, and OnDestroy removes the same handler. A click stores the
 * chosen game as DataManager's current game before the detail scene loads, because the detail menu
 * reads it from there.
 */
using Game.Base;
using Game.Proj.Manager;
using Game.Proj.Data;
using Game.Proj.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Proj
{
    /// <summary>
    /// Brain pack sub-menu with games 10208 to 10212. Clicking an item passes the game id, and 999
    /// means back.
    /// </summary>
    public class Menu_Brain_Math24 : MonoBehaviour
    {
        /// <summary>
        /// Each label shows progress for the game id in its name, and an unassigned label is
        /// skipped in Start.
        /// </summary>
        public Text m_text10208;
        public Text m_text10209;
        public Text m_text10210;
        public Text m_text10211;
        public Text m_text10212;

        private void Awake()
        {
            EventCenter.AddListener<int>((int)EventDefine.EventStartGameMenu, MenuClick);
        }

        void OnDestroy()
        {
            Debug.Log("Menu_Brain_Math24 OnDestroy......");
            EventCenter.RemoveListener<int>((int)EventDefine.EventStartGameMenu, MenuClick);
        }

        private void Start()
        {
            EventCenter.Broadcast((int)EventDefine.EventAnimationGroup, AnimationGroup.StartEnter);

            if (m_text10208 != null)
            {
                m_text10208.text = DataManager.GetInstance().getGamePassInfo(10208);
            }
            if (m_text10209 != null)
            {
                m_text10209.text = DataManager.GetInstance().getGamePassInfo(10209);
            }
            if (m_text10210 != null)
            {
                m_text10210.text = DataManager.GetInstance().getGamePassInfo(10210);
            }
            if (m_text10211 != null)
            {
                m_text10211.text = DataManager.GetInstance().getGamePassInfo(10211);
            }
            if (m_text10212 != null)
            {
                m_text10212.text = DataManager.GetInstance().getGamePassInfo(10212);
            }
        }

        private void MenuClick(int clickIndex)
        {
            Debug.Log("Menu_Brain_Math24 MenuClick:" + clickIndex.ToString());
            if (clickIndex == 999)
            {
                Singleton<SceneController>.instance.DirectLoadScene("Start_Math24", false);
            }
            else
            {
                // Any id other than 999 is taken as a game id. Its detail menu is always the one
                // opened.
                GameInfomation gameInfomation = DataManager.GetInstance().getGameInfomationById(clickIndex);
                // Later, the detail menu's back button uses this stored game: id 10109 returns to
                // the start screen, and every other id comes back to this menu.
                DataManager.GetInstance().currentGameInfomation = gameInfomation;
                Singleton<SceneController>.instance.DirectLoadScene("MenuDetail_Math24", false);
            }
        }
    }
}
