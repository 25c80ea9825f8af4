/*
 * Fills the endless-mode panel with the chapter's best score, plays its entry animation and tints
 * its labels and start button by chapter position. MenuDetail.LeftMenuEvent calls RefreshUI after
 * storing the chapter in DataManager, and a later grid click with index 900 loads that stored
 * chapter's scene.
 */
using Game.Base;
using Game.Proj.Data;
using Game.Proj.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Proj.UI
{
    public class MenuLevelEndless : MonoBehaviour
    {
        public Text m_bestText;
        public Text m_bestScore;
        public Image m_startBtnImage;
        public Animation m_enterAni;
        /// <summary>
        /// Selects which color set SetStyle applies; any other value leaves the colors as they are.
        /// </summary>
        public EndlessStyle m_endlessStype;
        /// <summary>
        /// The grid-click listener lasts for this object's lifetime; OnDestroy removes the same
        /// handler.
        /// </summary>
        private void Awake()
        {
            EventCenter.AddListener<int>((int)EventDefine.EventGridClick, MenuClick);
        }
        private void OnDestroy()
        {
            Debug.Log("MenuLevelEndless OnDestroy......");
            EventCenter.RemoveListener<int>((int)EventDefine.EventGridClick, MenuClick);
        }

        /// <summary>
        /// chapterIndex is the 1-based chapter position from the left menu; the best score comes
        /// from the save data for this chapter.
        /// </summary>
        public virtual void RefreshUI(int chapterIndex, GameChapter gameChapter)
        {
            SetBestScore(GameSaveDataManager.GetInstance().getMaxScore(gameChapter));
            PlayEnterAni();
            SetStyle(chapterIndex);
        }

        public void PlayEnterAni()
        {
            if (m_enterAni)
            {
                m_enterAni.Play("endless");
            }
        }

        public void SetBestScore(int score)
        {
            if (m_bestScore)
            {
                m_bestScore.text = string.Format("{0}", score);
            }
        }

        /// <summary>
        /// Only click index 900 acts, and every other index is only logged. The scene comes from
        /// DataManager.currentGameChapter, so that has to be set first, as LeftMenuEvent does.
        /// </summary>
        public void MenuClick(int clickIndex)
        {
            Debug.Log("MenuLevelEndless MenuClick:" + clickIndex.ToString());
            if (clickIndex == 900)
            {
                string sceneName;
                sceneName = DataManager.GetInstance().currentGameChapter.gameScene;
                Singleton<SceneController>.instance.DirectLoadScene(sceneName, true);
            }
        }

        /// <summary>
        /// Both styles apply one color to the best label, the score and the start button. They
        /// differ only in the first argument to GetTeamOrderColor: 2 for BackColor, 1 for
        /// TitleColor.
        /// </summary>
        public virtual void SetStyle(int chapterIndex)
        {
            if (m_endlessStype == EndlessStyle.BackColor)
            {
                Color mainColor = default(Color);
                CommonHelper.GetTeamOrderColor(2, chapterIndex, out mainColor);
                if (m_bestText)
                {
                    m_bestText.color = mainColor;
                }
                if (m_bestScore)
                {
                    m_bestScore.color = mainColor;
                }
                if (m_startBtnImage)
                {
                    m_startBtnImage.color = mainColor;
                }
            }
            else if (m_endlessStype == EndlessStyle.TitleColor)
            {
                Color buttonColor = default(Color);
                CommonHelper.GetTeamOrderColor(1, chapterIndex, out buttonColor);
                if (m_bestText)
                {
                    m_bestText.color = buttonColor;
                }
                if (m_bestScore)
                {
                    m_bestScore.color = buttonColor;
                }
                if (m_startBtnImage)
                {
                    m_startBtnImage.color = buttonColor;
                }
            }
        }
    }
}
