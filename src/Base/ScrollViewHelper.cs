/*
 * Positions a scroll view's content RectTransform by changing its local position along one axis:
 * jumping so a given row is in view, setting a clamped offset, or playing a short slide.
 * RollScrollviewAnimation moves the content at once by an offset and stores the start, end and
 * duration; Update then interpolates from that shifted position back to where the content was,
 * frame by frame, until the timer reaches zero. Offsets are kept between 0 and the content size
 * minus the viewport size.
 */
using UnityEngine;

namespace Game.Base
{
    public class ScrollViewHelper : MonoBehaviour
    {
        public RectTransform m_viewTran;
        public RectTransform m_contentTran;

        public ScrollDirect scrollDirect;
        /// <summary>
        /// rollBegin is the shifted position the slide starts from and rollEnd the position it
        /// returns to; rollTime is the full duration and m_tmpRollTime the time left, and the slide
        /// runs only while that is above zero.
        /// </summary>
        private float rollBegin;
        private float rollEnd;
        private float rollTime;
        private float m_tmpRollTime;

        private void Update()
        {
            if (this.m_tmpRollTime > 0)
            {
                this.m_tmpRollTime -= Time.deltaTime;

                // Clamping to zero makes the last frame use factor 1, so the content lands exactly
                // on rollEnd. With rollTime 0.5 and 0.25 left, the factor is 0.5 and a slide from
                // 150 to 100 sits at 125.
                if (this.m_tmpRollTime < 0)
                {
                    this.m_tmpRollTime = 0;
                }

                float contentOffset = Mathf.Lerp(rollBegin, this.rollEnd, (rollTime - this.m_tmpRollTime) / rollTime);

                // Clamping is off during the slide, so a start position outside the limits is
                // kept.
                SetScrollViewContentOffset(contentOffset, false);
            }
        }
        /// <summary>
        /// Scrolls so row cellIndex (counted from 1) sits about 36% of the viewport height below
        /// the top, using the first child's height for every row. With rows 100 high, a 1000
        /// viewport and 3000 content, row 11 gives 1000 - 360 = 640. Nothing moves when either
        /// transform is missing, the content fits in the view or there are no children.
        /// </summary>
        public void SetOffsetYByIndex(int cellIndex)
        {
            if (null == this.m_viewTran || null == this.m_contentTran)//parameter Invalid
            {
                return;
            }
            if (m_contentTran.sizeDelta.y <= m_viewTran.sizeDelta.y)
            {
                return;
            }
            if (this.m_contentTran.childCount > 0)
            {
                float height = this.m_contentTran.GetChild(0).GetComponent<RectTransform>().sizeDelta.y;
                float offsetCell = (cellIndex - 1) * height;
                float offsetRoll = this.m_viewTran.sizeDelta.y * 0.36f;
                float offsetY = offsetCell - offsetRoll;

                if (offsetY < 0)
                {
                    offsetY = 0;
                }
                // The upper limit is the content height minus the viewport height, the furthest
                // the content can scroll.
                if (offsetY > this.m_contentTran.sizeDelta.y - m_viewTran.sizeDelta.y)
                {
                    offsetY = this.m_contentTran.sizeDelta.y - m_viewTran.sizeDelta.y;
                }
                Vector3 curPos = this.m_contentTran.localPosition;
                curPos.y = offsetY;
                this.m_contentTran.localPosition = curPos;
            }
        }
        /// <summary>
        /// Same idea with sizes given by the caller: content height is cellCount times cellHeight,
        /// viewport height comes from its rect, and offsetIndex rows are left above the target. Row
        /// 6 with height 100 and offsetIndex 2 gives 500 - 200 = 300.
        /// </summary>
        public void SetOffsetYByIndex(int cellIndex, int cellCount, float cellHeight, int offsetIndex, bool checkModel = false)
        {
            if(this.m_viewTran == null)
            {
                return;
            }
            float totalHeight = cellHeight * cellCount;
            float trueHeight = this.m_viewTran.rect.height;
            if (totalHeight <= trueHeight)
            {
                return;
            }
            if (cellCount > 0)
            {
                float offsetCell = (cellIndex - 1) * cellHeight;
                float offsetRoll = cellHeight * offsetIndex;
                float offsetY = offsetCell - offsetRoll;
                if (offsetY < 0)
                {
                    offsetY = 0;
                }
                if (offsetY > totalHeight - trueHeight)
                {
                    offsetY = totalHeight - trueHeight;
                }
                Vector3 curPos = this.m_contentTran.localPosition;
                // With checkModel the content moves only when the row is out of view: above the
                // top it scrolls to the clamped offset, below the bottom it scrolls just enough to
                // show the row at the bottom edge. With an 800 viewport, rows of 100, the row top
                // at 1000 and the content at 0, the row is past 700, so the content goes to 300.
                if (checkModel)
                {
                    float cellOffset = offsetCell - curPos.y;
                    if (cellOffset < 0)
                    {
                        curPos.y = offsetY;
                    }
                    if (cellOffset > trueHeight - cellHeight)
                    {
                        curPos.y = offsetCell - (trueHeight - cellHeight);
                    }
                }
                else
                {
                    curPos.y = offsetY;
                }
                this.m_contentTran.localPosition = curPos;
            }
        }

        /// <summary>
        /// Sets the content position on the axis given by scrollDirect; with checkPos it is clamped
        /// from 0 up to content size minus viewport size taken from sizeDelta. Any other direction
        /// value leaves the position as it is.
        /// </summary>
        public void SetScrollViewContentOffset(float contentOffset, bool checkPos = true)
        {
            Vector3 contentPos = this.m_contentTran.localPosition;

            if (this.scrollDirect == ScrollDirect.VerticalScroll)
            {
                contentPos.y = contentOffset;

                if (checkPos)
                {
                    if (contentPos.y < 0)
                    {
                        contentPos.y = 0;
                    }

                    if (contentPos.y > this.m_contentTran.sizeDelta.y - m_viewTran.sizeDelta.y)
                    {
                        contentPos.y = this.m_contentTran.sizeDelta.y - m_viewTran.sizeDelta.y;
                    }
                }

            }
            else if (this.scrollDirect == ScrollDirect.HorizontalScroll)
            {
                contentPos.x = contentOffset;

                if (checkPos)
                {
                    if (contentPos.x < 0)
                    {
                        contentPos.x = 0;
                    }

                    if (contentPos.x > this.m_contentTran.sizeDelta.x - m_viewTran.sizeDelta.x)
                    {
                        contentPos.x = this.m_contentTran.sizeDelta.x - m_viewTran.sizeDelta.x;
                    }
                }
            }

            this.m_contentTran.localPosition = contentPos;
        }

        /// <summary>
        /// Starts a slide that ends at the current position: with the content at 100, offset 50 and
        /// dt 0.5, it jumps to 150 and Update brings it back to 100 over half a second. The limit
        /// is cellCount times cellHeight minus the viewport height or width; if the jump lands past
        /// it or below 0, it goes the other way to 50 when canChangeDirect is set and the result is
        /// above 0, else no slide starts.
        /// </summary>
        public void RollScrollviewAnimation(float offset, float dt, int cellCount, float cellHeight, bool canChangeDirect = true)
        {
            bool doAnimation = true;

            Vector3 contentPos = this.m_contentTran.localPosition;

            if (this.scrollDirect == ScrollDirect.VerticalScroll)
            {
                this.rollEnd = contentPos.y;
                contentPos.y += offset;

                this.rollBegin = contentPos.y;

                if (this.rollBegin > cellCount * cellHeight - this.m_viewTran.rect.height ||
                  this.rollBegin < 0)
                {
                    contentPos.y -= 2 * offset;

                    if (canChangeDirect && contentPos.y > 0)
                    {
                        this.rollBegin = contentPos.y;
                    }
                    else
                    {
                        doAnimation = false;
                    }
                }
            }
            else if (this.scrollDirect == ScrollDirect.HorizontalScroll)
            {
                this.rollEnd = contentPos.x;
                contentPos.x += offset;

                this.rollBegin = contentPos.x;

                if (this.rollBegin > cellCount * cellHeight - this.m_viewTran.rect.width
                  || this.rollBegin < 0)
                {
                    contentPos.x -= 2 * offset;

                    if (canChangeDirect && contentPos.x > 0)
                    {
                        this.rollBegin = contentPos.x;
                    }
                    else
                    {
                        doAnimation = false;
                    }
                }
            }

            if (doAnimation)
            {
                this.m_contentTran.localPosition = contentPos;

                // The content has already moved to rollBegin; a dt of 0 leaves it there, since
                // Update only slides while time remains.
                this.rollTime = dt;
                this.m_tmpRollTime = dt;
            }

            Debug.Log("ScrollViewHelper RollScrollviewAnimation rollBegin:" + rollBegin.ToString() + " rollEnd:" + rollEnd.ToString() + " rollTime:" + rollTime.ToString() + " doAnimation:"+ doAnimation.ToString());
        }
    }
}
