/*
 * Holds one board dot's type, ports and display settings, and tests taps against it. For NumHeader
 * and NumTenHeader dots it keeps a running count in m_gridLTmp. ResetMe seeds that count from
 * m_orignRotateFactor, ChangeLength changes it, and SetHRNum passes it to a NumSprites component.
 * LineDotTouch turns taps in the upper or lower band of the cell into +1 or -1 on both the factor
 * and the count. Awake caches GridInfo, and LineDotTouch reads that cache.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Base;


namespace Game.Proj.Game
{
    [RequireComponent(typeof(GridInfo))]
    //点类型
    public class DotHeader : MonoBehaviour
    {
        
        //dot params simple use
        public GridType10210 m_gridType;          //类型,简单点不分第几个点
        public List<int> m_ports = null;               //方向
        public List<int> m_portsConnect = null;        //是方向,直接保存连接方向
        public int m_lineState;                //line state
        public int m_innerHeader;                  //inner header number
        public int m_orignRotateFactor;             //num orign factor
        public Color m_showColor;          //orign color

        /// <summary>
        /// Current count for number headers. ChangeLength keeps it at zero or above, and CanMove
        /// refuses to move once it reaches zero.
        /// </summary>
        int m_gridLTmp = 0;

        private GridInfo m_gridInfo = null;

        void Awake()
        {
            m_gridInfo = gameObject.GetComponent<GridInfo>();
        }
        //初始化
        void Start()
        {

        }

        //重置
        public void ResetMe()
        {
            if (m_gridType == GridType10210.NumHeader || m_gridType == GridType10210.NumTenHeader)
            {
                // ChangeLength(0) only clamps a negative factor to 0 and refreshes the number. For
                // example, a factor of 3 sets and shows a count of 3.
                m_gridLTmp = m_orignRotateFactor;
                ChangeLength(0);
                SpriteRenderer ren = base.transform.GetComponentInChildren<SpriteRenderer>();
                if (ren)
                {
                    ren.color = m_showColor;
                }
            }
        }

        //判断该点是否为头
        public  bool IsTouchHeader()
        {
            // This accepts Header, NumHeader, NumTenHeader and any type whose enum value lies
            // between DotHeader1 and NumTenHeader, so the order of the enum values matters.
            if ((m_gridType >= GridType10210.DotHeader1 && m_gridType <= GridType10210.NumTenHeader) || m_gridType == GridType10210.NumHeader || m_gridType == GridType10210.NumTenHeader || m_gridType == GridType10210.Header)
            {
                return true;
            }
            return false;
        }

        public void SetColor(GameObject spt)
        {
            // Copies the RGB of this dot's child sprite onto spt's sprite but keeps spt's own
            // alpha. This object is expected to have a child SpriteRenderer.
            SpriteRenderer renMain = spt.transform.GetComponentInChildren<SpriteRenderer>();
            if (renMain)
            {
                Color tmp = renMain.color;
                Color maskCol = this.transform.GetComponentInChildren<SpriteRenderer>().color;
                tmp.r = maskCol.r;
                tmp.g = maskCol.g;
                tmp.b = maskCol.b;
                renMain.color = tmp;
            }
        }

        //数量改变
        public void ChangeLength(int changeCnt)
        {
            if (m_gridType == GridType10210.NumHeader || m_gridType == GridType10210.NumTenHeader)
            {
                // Example: a count of 1 with changeCnt -2 gives -1, which is clamped to 0 before
                // display.
                m_gridLTmp += changeCnt;
                if (m_gridLTmp < 0) m_gridLTmp = 0;
                SetHRNum(m_gridLTmp);
            }
        }

        //判断该点是否为障碍块
        public bool IsBlock()
        {
            if (m_gridType == GridType10210.Block) return true;

            return false;
        }

        //判断该点是否能移动
        public bool CanMove(int step)
        {
            if (m_gridType == GridType10210.NumHeader || m_gridType == GridType10210.NumTenHeader)
            {
                // Every other dot type can always move.
                if (m_gridLTmp <= 0) return false;
            }
            return true;
        }

        //是否能够连接
        public bool CanConnect()
        {
            // Accepts the same set of types as IsTouchHeader.
            if (m_gridType == GridType10210.Header || (m_gridType >= GridType10210.DotHeader1 && m_gridType <= GridType10210.NumTenHeader) || m_gridType == GridType10210.NumHeader || m_gridType == GridType10210.NumTenHeader)
            {
                return true;
            }
            return false;
        }

        public void SetHRNum(int index)
        {
            NumSprites num = gameObject.GetComponent<NumSprites>();
            if (num)
            {
                num.SetNum(index);
            }
        }

        //判定点击的点是否在格子内
        public bool LineDotTouch(Vector3 point)
        {
            if (m_gridType == GridType10210.NumHeader || m_gridType == GridType10210.NumTenHeader)
            {
                Vector3 posHeader = this.transform.localPosition;
                // The hit box is the grid cell size times local scale, centred on localPosition,
                // so point must be in the same local space.
                float sx = m_gridInfo.m_gridSize.x * this.transform.localScale.x;
                float sy = m_gridInfo.m_gridSize.y * this.transform.localScale.y;
                if (Mathf.Abs(point.x - posHeader.x) * 2 < sx &&
                         Mathf.Abs(point.y - posHeader.y) * 2 < sy)
                {
                    // The cell is split into bands at ±0.22 of its height. With sy = 1, a tap more
                    // than 0.22 above the centre adds one. A tap in the middle band falls through
                    // and returns false even though it is inside the cell.
                    if (point.y > posHeader.y + sy * 0.22f)
                    {
                        m_orignRotateFactor++;
                        ChangeLength(1);
                        return true;
                    }
                    if (point.y < posHeader.y - sy * 0.22f)
                    {
                        // ? limit recur len for problem
                        if (m_orignRotateFactor>1 && m_gridLTmp > 0)
                        {
                            // A lower-band tap still returns true when the guard blocks the
                            // decrement, so the tap counts as consumed.
                            m_orignRotateFactor--;
                            ChangeLength(-1);
                        }
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
