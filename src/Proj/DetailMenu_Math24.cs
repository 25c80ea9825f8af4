/*
 * Extends the shared chapter menu for the 24-point games. When an unlocked left menu entry is
 * chosen, it tints the header. It sends the 999 back click to a scene picked by game id. It keeps
 * the last chosen left menu entry in platform storage, under a key built from the game's id.
 */
using UnityEngine;
using Game.Base;
using Game.Proj.Manager;
using Game.Proj.Data;
using UnityEngine.UI;
using Game.Proj.UI;

namespace Game.Proj
{
    public class DetailMenu_Math24 : MenuDetail
    {
        public Image m_topBack;
        protected override void Awake()
        {
            base.Awake();
            EventCenter.AddListener<int>((int)EventDefine.EventStartGameMenu, MenuClick);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Debug.Log("Menu_GameList OnDestroy......");
            EventCenter.RemoveListener<int>((int)EventDefine.EventStartGameMenu, MenuClick);
        }

        public override void LeftMenuEvent(int eventId)
        {
            base.LeftMenuEvent(eventId);
            // The last two digits of eventId are a 1-based entry number, so eventId 103 gives
            // index 2; they must lie between 1 and the number of chapters.
            int clickIndex = eventId % 100 - 1;
            // A locked entry leaves the header color as it was.
            if (m_menuChapters[clickIndex].IsLock())
            {
                return;
            }

            if (m_topBack)
            {
                Color topColor = new Color();
                CommonHelper.GetTeamOrderColor(2, eventId % 100, out topColor);
                m_topBack.color = topColor;
            }
        }

        /// <summary>
        /// 菜单点击回调
        /// </summary>
        /// <param name="clickIndex"></param>
        public void MenuClick(int clickIndex)
        {
            Debug.Log("DetailMenuHardFlip MenuClick:" + clickIndex.ToString());
            if (clickIndex == 999)
            {
                var gameInfomation = DataManager.GetInstance().currentGameInfomation;
                if (gameInfomation != null)
                {
                    // Game 10109 is opened from the start screen, so it goes back there; every
                    // other game returns to the brain menu. With no current game nothing loads.
                    if (gameInfomation.gameId == 10109)
                    {
                        Singleton<SceneController>.instance.DirectLoadScene("Start_Math24", false);
                    }
                    else
                    {
                        Singleton<SceneController>.instance.DirectLoadScene("Menu_Brain_Math24", false);
                    }
                }
            }
        }

        protected override int GetLastLeftMenuClickIndex()
        {
            var markKey = $"menu_{gameInfomation.getOldGameId()}";
            int index = 1;
            // On first use the key is written as 1 and 1 is returned, so the first entry is
            // selected; later calls return the stored value.
            if (PlantformHelper.HasKey(markKey))
            {
                index = PlantformHelper.GetInt(markKey, 0);
            }
            else
            {
                PlantformHelper.SetInt(markKey, 1);
            }

            return index;
        }

        protected override void SetLastLeftMenuClickIndex(int index)
        {
            PlantformHelper.SetInt($"menu_{gameInfomation.getOldGameId()}", index);
        }
    }
}
