/*
 * Shows a long list in a scroll view using a small, fixed pool of recycled cell objects. init
 * measures one cell and the view along the scroll axis. It then creates enough pooled cells to
 * cover the view plus extentCellCount on each side. prepareToShow must follow: it sizes this
 * content object for the data count, jumps to a starting index and turns on refreshing. After
 * that, Update calls showCell each frame, which maps the content offset to a window of data
 * indices, moves pooled cells into place and broadcasts each cell whose index changed so a
 * listener fills it in. RollScrollviewAnimation starts a timed slide that Update plays back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game.Base
{
    public class ContentScrollHelper : MonoBehaviour
    {
        //Scrollview 中的一个Cell的预制体
        public GameObject cellPrefab;
        //Scrollview 中的一个Cell的Rect
        public RectTransform cellRectTransform;
        //Scrollview 的可视框的RectTransform
        public RectTransform viewRectTransform;
        //扩展的Cell的数量
        public int extentCellCount;
        //滚动类型
        public ScrollDirect scrollDirect;

        /// <summary>
        /// Number of data items, set by prepareToShow; showCell places cells only for indices 0 to
        /// totalCellCount - 1.
        /// </summary>
        private int totalCellCount;
        private RectTransform contentRectTransform;
        private float cellSize;
        private float viewSize;

        /// <summary>
        /// Cells needed to fill the view, rounded up: a 450-unit view with 100-unit cells gives 5.
        /// </summary>
        private int viewCellCount;
        private List<GameObject> cellObjects;
        /// <summary>
        /// Data index each pool slot currently shows, parallel to cellObjects; -1 marks a hidden,
        /// unassigned slot.
        /// </summary>
        private List<int> cellIndexs;
        /// <summary>
        /// Scratch flags rebuilt on every refresh; a slot still false at the end is hidden and
        /// reset to -1.
        /// </summary>
        private List<bool> cellIsUse;
        /// <summary>
        /// Content position seen at the last refresh, so showCell skips frames where the content
        /// has not moved.
        /// </summary>
        private float lastContentOffset;
        private bool isCellShowUpdate;
        /// <summary>
        /// Event id passed to EventCenter.Broadcast for each cell that needs filling; -1 until
        /// prepareToShow sets it.
        /// </summary>
        private int eventId;

        /// <summary>
        /// rollBegin and rollEnd are the start and target positions of the slide Update plays;
        /// rollTime is its full length in seconds and m_tmpRollTime the time still left, with 0
        /// meaning no slide is running.
        /// </summary>
        private float rollBegin;
        private float rollEnd;
        private float rollTime;
        private float m_tmpRollTime;

        /// <summary>
        /// Must run before prepareToShow. When all three references are set, it reads the cell and
        /// view sizes along the scroll axis. It then creates extentCellCount * 2 + viewCellCount
        /// pooled cells as children of this object, each starting unassigned: extentCellCount 2 and
        /// viewCellCount 5 give 9 cells. This object's own RectTransform is the content that gets
        /// moved and resized.
        /// </summary>
        public void init()
        {
            if (cellPrefab != null && cellRectTransform != null && viewRectTransform != null)
            {
                switch (scrollDirect)
                {
                    case ScrollDirect.VerticalScroll:
                        {
                            cellSize = cellRectTransform.rect.height;
                            viewSize = viewRectTransform.rect.height;
                            break;
                        }
                    default:
                        {
                            cellSize = cellRectTransform.rect.width;
                            viewSize = viewRectTransform.rect.width;
                            break;
                        }
                }
                // Rounding up covers a partly visible last cell.
                viewCellCount = Mathf.CeilToInt(viewSize / cellSize);
            }
            int cellNum = extentCellCount * 2 + viewCellCount;

            cellObjects = new List<GameObject>();
            cellIndexs = new List<int>();
            cellIsUse = new List<bool>();
            for (int i = 0; i < cellNum; i++)
            {
                GameObject cell = Instantiate(cellPrefab);
                cell.transform.SetParent(this.transform, false);
                cellObjects.Add(cell);
                cellIndexs.Add(-1);
                cellIsUse.Add(false);
            }

            contentRectTransform = GetComponent<RectTransform>();
            isCellShowUpdate = false;
            
            eventId = -1;
            rollTime = 0;
            rollBegin = rollEnd = 0;
            m_tmpRollTime = 0;
        }


        /// <summary>
        /// 设置数据量，让显示可以动态显示数据
        /// </summary>
        /// <param name="cellCount">数据量</param>
        /// <param name="showIndex">显示数据id</param>
        /// <param name="refreshEventId">刷新界面的事件</param>
        public void prepareToShow(int cellCount, int showIndex, int refreshEventId)
        {
            //修改content大小
            float newSize = cellSize * cellCount;
            // The content length along the scroll axis becomes cellSize * cellCount, e.g. 20 cells
            // of 100 units give 2000; the other axis keeps its size.
            Vector2 newSizeDelta = contentRectTransform.sizeDelta;
            switch (scrollDirect)
            {
                case ScrollDirect.VerticalScroll:
                    {
                        newSizeDelta.y = newSize;
                        contentRectTransform.sizeDelta = newSizeDelta;
                        break;
                    }
                default:
                    {
                        newSizeDelta.x = newSize;
                        contentRectTransform.sizeDelta = newSizeDelta;
                        break;
                    }
            }

            // The size is set above before ShowCellPosByIndex runs, because its clamping reads
            // sizeDelta.
            totalCellCount = cellCount;

            //显示显示id
            ShowCellPosByIndex(showIndex);
            
            // eventId is set before the forced showCell, so every visible cell is broadcast on the
            // new event even if its slot already held the same index.
            this.eventId = refreshEventId;

            showCell(true);
            
            // From here on Update refreshes cells on each frame the content moves.
            isCellShowUpdate = true
                ;
        }

        /// <summary>
        /// Scrolls so showIndex sits offset cells past the start of the view, clamped to the
        /// content. With cellSize 100, showIndex 5 and the default offset 1, the offset is 400, so
        /// item 4 is at the view edge. It does not refresh cells itself; the next showCell picks up
        /// the move.
        /// </summary>
        public void ShowCellPosByIndex(int showIndex, float offset = 1)
        {
            float contentOffset = (showIndex - offset) * cellSize;
            SetScrollViewContentOffset(contentOffset, true);
        }

        // Update is called once per frame
        void Update()
        {
            // Runs only after prepareToShow.
            if (isCellShowUpdate)
            {
                showCell(false);
            }

            // Plays a slide started by RollScrollviewAnimation. The fraction (rollTime -
            // m_tmpRollTime) / rollTime reaches exactly 1 on the last frame because the remaining
            // time is clamped to 0. With rollTime 0.5, after 0.1 s the fraction is 0.2. Positions
            // here are set unclamped.
            if (m_tmpRollTime > 0)
            {
                m_tmpRollTime -= Time.deltaTime;
                if (m_tmpRollTime < 0)
                {
                    m_tmpRollTime = 0;
                }
                float rollValue = Mathf.Lerp(rollBegin, rollEnd, (rollTime - m_tmpRollTime) / rollTime);
                SetScrollViewContentOffset(rollValue, false);
            }
        }

        /// <summary>
        /// 刷新
        /// </summary>
        /// <param name="forceRefrash"></param>
        private void showCell(bool forceRefrash)
        {
            // Content position along the scroll axis; a direction other than the two named ones
            // leaves it 0.
            float contentOffset = 0;

            switch (scrollDirect)
            {
                case ScrollDirect.VerticalScroll:
                    {
                        contentOffset = contentRectTransform.localPosition.y;
                        break;
                    }
                case ScrollDirect.HorizontalScroll:
                    {
                        contentOffset = contentRectTransform.localPosition.x;
                        break;
                    }
            }
            // Skips the refresh when the content has not moved, unless forced.
            if (contentOffset != lastContentOffset || forceRefrash)
            {
                for(int i = 0; i < cellIsUse.Count; ++i)
                {
                    cellIsUse[i] = false;
                }
                // The first index of the window is the index at the view start minus
                // extentCellCount. With cellSize 100, offset 350 and extentCellCount 2 that gives
                // 3 - 2 = 1, so with 9 pooled cells the window covers indices 1 to 9.
                int listOffset = Mathf.FloorToInt(contentOffset / cellSize);
                listOffset = listOffset - extentCellCount;
                
                for(int i = 0; i < cellObjects.Count; ++i)
                {
                    int listIndex = listOffset + i;
                    if(listIndex >= 0 && listIndex < totalCellCount)
                    {
                        // By modulo, consecutive indices in one window map to distinct slots, so a
                        // cell that stays visible keeps its slot as the window slides: with 9
                        // slots, indices 1 to 9 use slots 1 to 8 and then 0.
                        int listPos = listIndex % cellObjects.Count;
                        GameObject cellObj = cellObjects[listPos];
                        cellObj.SetActive(true);
                        RectTransform rectTransform = cellObj.GetComponent<RectTransform>();
                        float cellPos = 0;
                        Vector3 localPos = rectTransform.localPosition;
                        switch (scrollDirect)
                        {
                            case ScrollDirect.VerticalScroll:
                                {
                                    // Vertical cells stack downward from the content origin,
                                    // centred across the view width.
                                    cellPos = listIndex * cellRectTransform.sizeDelta.y;
                                    localPos.x = viewRectTransform.rect.width * 0.5f;
                                    localPos.y = -cellPos;
                                    rectTransform.localPosition = localPos;
                                    break;
                                }
                            default:
                                {
                                    cellPos = listIndex * cellRectTransform.sizeDelta.x;
                                    // Horizontal cells are placed at negative x by index, centred
                                    // in the view height.
                                    localPos.x = -cellPos;
                                    localPos.y = viewRectTransform.rect.height * 0.5f;
                                    rectTransform.localPosition = localPos;
                                    break;
                                }
                        }
                        // Listeners are notified only when a slot switches to a different index or
                        // on a forced refresh, so unchanged cells are not refilled every frame.
                        if(cellIndexs[listPos] != listIndex || forceRefrash)
                        {
                            EventCenter.Broadcast<GameObject, int>(eventId, cellObj, listIndex);
                        }
                        cellIndexs[listPos] = listIndex;
                        cellIsUse[listPos] = true;
                    }
                }

                // Slots outside the window, including indices below 0 or past totalCellCount, are
                // hidden and marked unassigned, so they are broadcast again when reused.
                for (int i = 0; i < cellIsUse.Count; ++i)
                {
                    if (!cellIsUse[i])
                    {
                        cellObjects[i].SetActive(false);
                        cellIndexs[i] = -1;
                    }
                }
                lastContentOffset = contentOffset;
            }
        }

        /// <summary>
        /// Moves the content to contentOffset along the scroll axis. With checkPos it clamps to the
        /// range 0 to content size minus view size. The upper bound is applied last, so content
        /// shorter than the view ends at a negative position: content 300 and view 400 give -100.
        /// Other directions leave the position unchanged.
        /// </summary>
        public void SetScrollViewContentOffset(float contentOffset, bool checkPos = true)
        {
            Vector3 localPos = contentRectTransform.localPosition;
            switch (scrollDirect)
            {
                case ScrollDirect.VerticalScroll:
                    {
                        localPos.y = contentOffset;
                        if (checkPos)
                        {
                            if (localPos.y < 0)
                            {
                                localPos.y = 0;
                            }
                            if (localPos.y > contentRectTransform.sizeDelta.y - viewSize)
                            {
                                localPos.y = contentRectTransform.sizeDelta.y - viewSize;
                            }
                        }
                        break;
                    }
                case ScrollDirect.HorizontalScroll:
                    {
                        localPos.x = contentOffset;
                        if (checkPos)
                        {
                            if (localPos.x < 0)
                            {
                                localPos.x = 0;
                            }
                            if (localPos.x > contentRectTransform.sizeDelta.x - viewSize)
                            {
                                localPos.x = contentRectTransform.sizeDelta.x - viewSize;
                            }
                        }
                        break;
                    }
            }
            contentRectTransform.localPosition = localPos;
        }

        /// <summary>
        /// Builds a slide that ends where the content is now: the content jumps by offset and
        /// Update slides it back over dt seconds. Nothing happens when the content is not longer
        /// than the view. Example: content 1000, view 400, position 550, offset 100 gives 650,
        /// which is past 600, so the slide starts from 450 and moves to 550.
        /// </summary>
        public void RollScrollviewAnimation(float offset, float dt, bool canChangeDirect = true)
        {
            bool doAnimation = true;

            Vector3 localPos = contentRectTransform.localPosition;
            switch (scrollDirect)
            {
                case ScrollDirect.VerticalScroll:
                    {
                        if(contentRectTransform.sizeDelta.y <= viewSize)
                        {
                            return;
                        }

                        // The current position becomes the slide's target.
                        rollEnd = localPos.y;

                        localPos.y = localPos.y + offset;
                        rollBegin = localPos.y;

                        if (rollBegin > contentRectTransform.sizeDelta.y - viewSize || rollBegin < 0)
                        {
                            // Subtracting twice offset puts the start the same distance on the
                            // other side of the current position; with canChangeDirect false, or
                            // that side not above 0, no slide starts.
                            localPos.y -= 2 * offset;
                            if (canChangeDirect && localPos.y > 0)
                            {
                                rollBegin = localPos.y;
                            }
                            else
                            {
                                doAnimation = false;
                            }
                        }
                        break;
                    }
                case ScrollDirect.HorizontalScroll:
                    {
                        if (contentRectTransform.sizeDelta.x <= viewSize)
                        {
                            return;
                        }

                        rollEnd = localPos.x;

                        localPos.x = localPos.x + offset;
                        rollBegin = localPos.x;

                        if (rollBegin > contentRectTransform.sizeDelta.x - viewSize || rollBegin < 0)
                        {
                            localPos.x -= 2 * offset;
                            if (canChangeDirect && localPos.x > 0)
                            {
                                rollBegin = localPos.x;
                            }
                            else
                            {
                                doAnimation = false;
                            }
                        }
                        break;
                    }
            }

            // Only an accepted slide moves the content and starts the timer.
            if (doAnimation)
            {
                contentRectTransform.localPosition = localPos;
                rollTime = dt;
                m_tmpRollTime = dt;
            }
        }
    }
}
