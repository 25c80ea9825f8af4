/*
 * Lays out one row of a level-select list. Each row holds m_cellCount child items named LevelItem1
 * to LevelItemN. RefreshGridInfo turns the row index and the slot into a 1-based level number,
 * hides slots past the last level, and sets the number, lock, selection marker and click payload
 * of each shown slot by whether its level is unlocked. The two RefreshGridColor overloads paint
 * the background Image of every item, either with a color from CommonHelper.GetTeamOrderColor
 * chosen by m_style or with a color passed in. Children are looked up by name on every call, so
 * prefab child names must end in the 1-based slot number.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Game.Base;
using Game.Proj.Data;
using Game.Proj.UI;

namespace Game.Proj
{
    // 每4关排列显示 
    public class MenuLevelGrid : MonoBehaviour
    {
        /// <summary>
        /// Slots per row, and also the stride that turns a row index into level numbers; LevelItem
        /// children past this count are never touched, and missing ones are skipped.
        /// </summary>
        public int m_cellCount = 4;

        /// <summary>
        /// Picks the palette index passed to GetTeamOrderColor by the int overload of
        /// RefreshGridColor: BackColor uses 2 and TitleColor uses 1; any other value leaves the
        /// items black.
        /// </summary>
        public MenuLevelGridStyle m_style = MenuLevelGridStyle.TitleColor;

        /// <summary>
        /// cellIndex is the 0-based row, maxGridCnt the total number of levels, and maxPassLevel
        /// the highest level passed; isSelect is called only for unlocked levels.
        /// </summary>
        public void RefreshGridInfo(int cellIndex, int maxGridCnt, int maxPassLevel, EventDefine eventDefine, Func<int, bool> isSelect)
        {
            Debug.Log("MenuLevelGrid:" + cellIndex);
            int pageCnt = m_cellCount;
            for (int i = 1; i <= pageCnt; ++i)
            {
                // With m_cellCount 4, row 2 slot 3 gives 2*4+3 = 11, so row 0 covers levels 1 to
                // 4.
                int num = cellIndex * pageCnt + i;
                Transform tran = gameObject.transform.Find(string.Format("LevelItem{0}", i));
                if (tran == null)
                {
                    continue;
                }
                // 超过关卡的列表里面就全部隐藏了
                if (num > maxGridCnt)
                {
                    tran.gameObject.SetActive(false);
                    continue;
                }
                tran.gameObject.SetActive(true);

                // A level is open when it is at most one past the highest passed level: with
                // maxPassLevel 5, levels 1 to 6 are open, and with 0 only level 1 is.
                bool isOpen = num > (maxPassLevel + 1) ? false : true;
                Transform subTran = tran.transform.Find(string.Format("LevelNum{0}", i));
                if (subTran)
                {
                    Text numText = subTran.GetComponent<Text>();
                    if (numText)
                    {
                        // The number label is hidden for locked levels and its text is written
                        // only when open, so a hidden label keeps its old text.
                        numText.gameObject.SetActive(isOpen);
                        if (isOpen)
                            numText.text = string.Format("{0}", num);
                    }
                }
                subTran = tran.transform.Find(string.Format("Lock{0}", i));
                if (subTran)
                {
                    subTran.gameObject.SetActive(!isOpen);
                }
                subTran = tran.transform.Find(string.Format("Select{0}", i));
                if (subTran)
                {
                    if (isOpen)
                    {
                        bool isSel = isSelect(num);
                        subTran.gameObject.SetActive(isSel);
                    }
                    else
                    {
                        subTran.gameObject.SetActive(false);
                    }
                }
                ButtonClick buttonClick = tran.transform.GetComponentInChildren<ButtonClick>();
                if (buttonClick)
                {
                    buttonClick.eventType = eventDefine;
                    // Locked levels get 0, which makes ButtonClick skip its int broadcast and fall
                    // through to its later branches.
                    buttonClick.eventIdExt = isOpen ? num : 0;
                }

            }
        }

        // 根据团队颜色排序名次的数据来自动设置物品的颜色
        public void RefreshGridColor(int cellIndex, int colorIndex)
        {
            Color bgColor = Color.black;
            if( m_style == MenuLevelGridStyle.BackColor)
            {
                CommonHelper.GetTeamOrderColor(2, colorIndex, out bgColor);
            }else if(m_style == MenuLevelGridStyle.TitleColor)
            {
                CommonHelper.GetTeamOrderColor(1, colorIndex, out bgColor);
            }
            
            int pageCnt = m_cellCount;
            for (int i = 1; i <= pageCnt; ++i)
            {
                Transform tran = gameObject.transform.Find(string.Format("LevelItem{0}", i));
                if (tran == null)
                {
                    continue;
                }
                Image bgimage = tran.GetComponent<Image>();
                bgimage.color = bgColor;
            }
        }
        public void RefreshGridColor(int cellIndex, Color bgColor)
        {
            int pageCnt = m_cellCount;
            for (int i = 1; i <= pageCnt; ++i)
            {
                Transform tran = gameObject.transform.Find(string.Format("LevelItem{0}", i));
                if (tran == null)
                {
                    continue;
                }
                Image bgimage = tran.GetComponent<Image>();
                bgimage.color = bgColor;
            }
        }
    }
}
