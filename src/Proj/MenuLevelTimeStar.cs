/*
 * Fills one chapter card with its level index, lock, three stars, best time and button.
 * RefreshGridInfo decides whether the card is unlocked by comparing cellIndex with maxPassLevel.
 * For unlocked cards it reads the saved record for gameChapter and level cellIndex+1 from
 * GameSaveDataManager, then colors the stars with m_starColor or m_starOffColor. RefreshGridColor
 * overwrites those two color fields and recolors the referenced images and texts by
 * m_timeStarStyle. New star colors therefore only reach the stars on the next RefreshGridInfo
 * call.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Proj.Data;
using Game.Proj.UI;
using Game.Base;

namespace Game.Proj
{
    // 时间和星级组件
    public class MenuLevelTimeStar : MonoBehaviour
    {
        /// <summary>
        /// The four Image and Text references here are touched only by RefreshGridColor;
        /// RefreshGridInfo finds its own children by name.
        /// </summary>
        public Image m_backImage;
        public Image m_lockImage;
        public Color m_starColor;
        public Color m_starOffColor;
        public Text m_levelIndex;
        public Text m_ms;
        public TimeStarStyle m_timeStarStyle;
        /// <summary>
        /// cellIndex is 0-based; the card shows it, saves it and sends it as cellIndex+1.
        /// </summary>
        public void RefreshGridInfo(int cellIndex, GameChapter gameChapter, int maxPassLevel, EventDefine eventDefine)
        {
            // Open when cellIndex <= maxPassLevel. With maxPassLevel 2, cards 0 to 2 are open and
            // show 1 to 3, the same one-past-passed rule as MenuLevelGrid in 1-based terms.
            bool isOpen = cellIndex > maxPassLevel ? false : true;
            Transform tranLeveIndex = transform.Find("LeveIndex");
            if (tranLeveIndex)
            {
                Text text = tranLeveIndex.GetComponent<Text>();
                if (text)
                {
                    text.gameObject.SetActive(isOpen);
                    // The index text is written only for open cards, so a hidden label keeps its
                    // previous text.
                    if (isOpen)
                        text.text = string.Format("{0}", cellIndex + 1);
                }
            }
            Transform tranLock = transform.Find("Lock");
            if (tranLock)
            {
                tranLock.gameObject.SetActive(!isOpen);
            }
            if (!isOpen)
            {
                // Locked cards stop here, keeping whatever stars and time they last had; the button
                // is cleared so that a reused card does not open the chapter it showed before.
                ButtonClick lockedClick = transform.GetComponentInChildren<ButtonClick>();
                if (lockedClick)
                    lockedClick.eventType = EventDefine.NoEvent;
                return;
            }
            // 解锁后刷新数据
            GameSaveDataManager.DetailData detailData = GameSaveDataManager.GetInstance().getLevelDetailData(gameChapter, cellIndex + 1);

            // Star n is lit only when a record exists with levelId > 0 and star >= n. A record
            // with star 2 lights star1 and star2 and leaves star3 off, and no record leaves all
            // three off.
            Transform tranStar = transform.Find("star1");
            if (tranStar)
            {
                if (detailData != null)
                {
                    tranStar.GetComponent<Image>().color = detailData.levelId > 0 && detailData.star >= 1 ? m_starColor : m_starOffColor;
                }
                else
                {
                    tranStar.GetComponent<Image>().color = m_starOffColor;
                }

            }
            tranStar = transform.Find("star2");
            if (tranStar)
            {
                if (detailData != null)
                {
                    tranStar.GetComponent<Image>().color = detailData.levelId > 0 && detailData.star >= 2 ? m_starColor : m_starOffColor;
                }
                else
                {
                    tranStar.GetComponent<Image>().color = m_starOffColor;
                }
            }
            tranStar = transform.Find("star3");
            if (tranStar)
            {
                if (detailData != null)
                {
                    tranStar.GetComponent<Image>().color = detailData.levelId > 0 && detailData.star >= 3 ? m_starColor : m_starOffColor;
                }
                else
                {
                    tranStar.GetComponent<Image>().color = m_starOffColor;
                }
            }

            Transform tranTime = transform.Find("Times");
            if (tranTime)
            {
                // Times is forced visible on every open card, whatever its prefab state.
                tranTime.gameObject.SetActive(true);
                Text text = tranTime.GetComponent<Text>();
                if (text)
                {
                    // Shows 0 when there is no saved record.
                    int times = 0;
                    if (isOpen)
                    {
                        if (detailData != null)
                            times = detailData.times;
                    }
                    text.text = string.Format("{0}", times);
                    // Appends the localized string for key "ms" right after the number, with no
                    // separator.
                    LanguageParam languageParam = Singleton<LanguageInfo>.instance.getInfo("ms");
                    text.text += languageParam.value;
                }
            }

            ButtonClick buttonClick = transform.GetComponentInChildren<ButtonClick>();
            if (buttonClick)
            {
                buttonClick.eventType = EventDefine.EventMenuRigthMenu;
                // A positive 1-based level, so ButtonClick sends it as an int payload when its
                // eventEnum is NoDefine.
                buttonClick.eventIdExt = cellIndex + 1;
            }

        }

        // 根据团队颜色排序名次的数据来自动设置物品的颜色
        public void RefreshGridColor(int cellIndex, int colorIndex)
        {
            // 根据风格设置各种属性的颜色
            if(m_timeStarStyle == TimeStarStyle.BackColor)
            {
                // BackColor uses palette 3 for the background and 4 for the lock; m_starColor and
                // the texts are left as they were.
                Color backColor = new Color();
                CommonHelper.GetTeamOrderColor(3, colorIndex, out backColor);
                if (m_backImage)
                {
                    m_backImage.color = backColor;
                }
                Color lockColor = new Color();
                CommonHelper.GetTeamOrderColor(4, colorIndex, out lockColor);
                if (m_lockImage)
                {
                    m_lockImage.color = lockColor;
                }
                // This white stays in the field, so a later call with another style does not
                // restore the earlier off color.
                m_starOffColor = Color.white;
            }else{
                if (m_timeStarStyle == TimeStarStyle.TitleColor)
                {
                    // TitleColor uses palette 3 for the index text, the time text and the lit-star
                    // color, and palette 4 for the lock; the background is left alone.
                    Color color = new Color();
                    CommonHelper.GetTeamOrderColor(3, colorIndex, out color);
                    if(m_levelIndex)
                        m_levelIndex.color = color;
                    if(m_ms)
                        m_ms.color = color;
                    m_starColor = color;

                    Color lockColor = new Color();
                    CommonHelper.GetTeamOrderColor(4, colorIndex, out lockColor);
                    if (m_lockImage)
                    {
                        m_lockImage.color = lockColor;
                    }
                }
                else if(m_timeStarStyle == TimeStarStyle.BackTitleColor)
                {
                    // BackTitleColor uses palette 1 for every part, including the lock and the
                    // background; for any other style nothing changes.
                    Color color = new Color();
                    CommonHelper.GetTeamOrderColor(1, colorIndex, out color);
                    if (m_levelIndex)
                        m_levelIndex.color = color;
                    if (m_ms)
                        m_ms.color = color;
                    m_starColor = color;

                    if (m_backImage)
                    {
                        m_backImage.color = color;
                    }
                    Color lockColor = new Color();
                    CommonHelper.GetTeamOrderColor(1, colorIndex, out lockColor);
                    if (m_lockImage)
                    {
                        m_lockImage.color = lockColor;
                    }
                }
            }
        }
    }
}
