/*
 * Drives one entry in a chapter menu: RefreshChapterInfo fills the title, progress text, button
 * event and lock state from a GameChapter and saved progress, and SetStyle colours the entry by
 * the chapter's position. TouchChapter toggles a selection highlight, and IsLock reports the lock
 * state that the last refresh set, playing a hint animation when the chapter is locked. The
 * methods are virtual so subclasses can replace them.
 */
using Game.Base;
using Game.Proj.Data;
using Game.Proj.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Proj
{

    public class MenuChapter : MonoBehaviour
    {
        public Image m_backImage;
        public Text m_chapterName;
        public Text m_levelInfo;

        public ButtonClick m_buttonClick;
        public Image m_select;
        public GameObject m_lockNode;
        public Animation m_lockAnimation;
        public Text m_lockText;
        public MenuChapterStyle m_menuChapterStyle;
        public virtual void RefreshChapterInfo(int chapterIndex, GameChapter gameChapter, EventDefine eventDefine, int gamePassCnt)
        {
            SetStyle(chapterIndex);
            if (m_chapterName)
            {
                string name;
                int fontSize;
                gameChapter.getChapterName(out name, out fontSize);
                m_chapterName.text = name;
                // A font size of 0 or less from the chapter keeps the size already set on the
                // text.
                if (fontSize > 0)
                {
                    m_chapterName.fontSize = fontSize;
                }
            }//标题
            int passCnt = GameSaveDataManager.GetInstance().getChapterPassCnt(gameChapter);
            if (m_levelInfo)
            {
                // Endless chapters show the best score; others show passed over total levels, such
                // as 3/20.
                if (gameChapter.chapterLevelType == LevelType.Endless)
                {
                    int maxScore = GameSaveDataManager.GetInstance().getMaxScore(gameChapter);
                    m_levelInfo.text = string.Format("{0}", maxScore);
                }
                else
                {
                    m_levelInfo.text = string.Format("{0}/{1}", passCnt, gameChapter.chapterLevelCnt);
                }
            }
            if (m_buttonClick)
            {
                // The button carries the event type and the chapter id, so one event type serves
                // every chapter entry.
                m_buttonClick.eventType = eventDefine;
                m_buttonClick.eventIdExt = gameChapter.chapterId;
            }
            if (m_lockNode && m_lockText)
            {
                // The chapter is open once the overall pass count reaches unlockInfo; with 12
                // passes and unlockInfo 15 the lock shows 15. Nothing changes when either lock
                // object is missing.
                if (gamePassCnt >= gameChapter.unlockInfo)
                {
                    m_lockNode.SetActive(false);
                }
                else
                {
                    m_lockNode.SetActive(true);
                    m_lockText.text = string.Format("{0}", gameChapter.unlockInfo);
                }
            }
        }
        /// <summary>
        /// chapterIndex picks a colour through CommonHelper.GetTeamOrderColor: BackColor passes 2
        /// for the background, TitleColor passes 1 for the title, and BackTitleColor passes 1 for
        /// both, so background and title get the same colour.
        /// </summary>
        public virtual void SetStyle(int chapterIndex)
        {
            if (m_menuChapterStyle == MenuChapterStyle.BackColor)
            {
                if (m_backImage)
                {
                    Color ChapterColor = new Color();
                    CommonHelper.GetTeamOrderColor(2, chapterIndex, out ChapterColor);
                    m_backImage.color = ChapterColor;
                }
            }
            else if (m_menuChapterStyle == MenuChapterStyle.TitleColor)
            {
                if (m_chapterName)
                {
                    Color ChapterColor = new Color();
                    CommonHelper.GetTeamOrderColor(1, chapterIndex, out ChapterColor);
                    m_chapterName.color = ChapterColor;
                }
            }
            else if (m_menuChapterStyle == MenuChapterStyle.BackTitleColor)
            {
                if (m_backImage)
                {
                    Color ChapterBackColor = new Color();
                    CommonHelper.GetTeamOrderColor(1, chapterIndex, out ChapterBackColor);
                    m_backImage.color = ChapterBackColor;
                }
                if (m_chapterName)
                {
                    Color ChapterColor = new Color();
                    CommonHelper.GetTeamOrderColor(1, chapterIndex, out ChapterColor);
                    m_chapterName.color = ChapterColor;
                }
            }
        }
        /// <summary>
        /// Needs m_backImage with an Animation component and m_select assigned. Turning off stops
        /// the pulse and resets the scale to 1, because Stop leaves the scale where the clip left
        /// it.
        /// </summary>
        public virtual void TouchChapter(bool state)
        {
            if (state)
            {
                m_backImage.GetComponent<Animation>().Play("ChapterScale");
                m_select.gameObject.SetActive(true);
            }
            else
            {
                m_backImage.GetComponent<Animation>().Stop();
                m_backImage.transform.localScale = new Vector3(1, 1, 1);
                m_select.gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// Reads m_lockNode's active state, so the result only reflects a chapter after
        /// RefreshChapterInfo has set it; m_lockNode must be assigned.
        /// </summary>
        public virtual bool IsLock()
        {
            bool isLock = m_lockNode.activeSelf;
            if (isLock && m_lockAnimation)
            {
                m_lockAnimation.Play("HintScale");
            }
            return isLock;
        }
    }
}
