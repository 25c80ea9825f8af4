/*
 * Maps points to cells and back on a board whose odd rows are shifted half a cell right, so cells
 * tile like hexagons with slanted top and bottom edges. SixTouchGrid does the hit test, and
 * ConnectGridToBoard, TouchBoard and CheckPointToBoard all route through it.
 * GridIndexToBoardPosition turns an index back into a cell centre. All of the math assumes the
 * board is centred on its local origin.
 */
using UnityEngine;
using Game.Base;

namespace Game.Proj.Game
{
    public class BoardSix : Board
    {
        /// <summary>
        /// SixTouchGrid uses this to set where the slanted edges start: they rise m_gridSize.y
        /// minus this value over half a cell width. GridIndexToBoardPosition lowers each cell
        /// centre by half of it.
        /// </summary>
        public float m_sixYOffset;

        /// <summary>
        /// With m_gridSize (100,50), m_gridCnt (10,8) and m_sixYOffset 20, cell (2,1) gives x =
        /// -500+200+50+50 = -200 and y = -200+50+50-10 = -110. z is always -1.
        /// </summary>
        public override void GridIndexToBoardPosition(int gridIndexX, int gridIndexY, out Vector3 boardPosition)
        {
            float lbx = -m_gridSize.x * m_gridCnt.x * 0.5f;
            float lby = -m_gridSize.y * m_gridCnt.y * 0.5f;

            float offX = (gridIndexY % 2 == 1) ? m_gridSize.x * 0.5f : 0f;

            float posX = lbx + gridIndexX * m_gridSize.x + m_gridSize.x * 0.5f + offX;
            float posY = lby + gridIndexY * m_gridSize.y + m_gridSize.y - m_sixYOffset * 0.5f;

            boardPosition = new Vector3(posX, posY, -1);
        }

        //格子位置映射到board上，计算格子世界坐标，在board上的缩放
        public override bool ConnectGridToBoard(GridInfo gridInfo, bool useOrign = false)
        {
            if (!gridInfo)
            {
                return false;
            }
            Vector3 gridPos;
            Vector2 toGrid;

            Vector3 fromPos = gridInfo.GetGridPos();

            bool result = SixTouchGrid(fromPos, out gridPos, out toGrid);

            // Position, scale and index are written only on a hit, so a miss leaves the grid where
            // it was.
            if (result)
            {
                gridInfo.SetGridPos(gridPos);
                gridInfo.transform.localScale = new Vector3(m_gridScale, m_gridScale, 1);
                gridInfo.gridIndex = toGrid;
            }

            return result;
        }

        public override bool TouchBoard(PointerActionInfo actionInfo, out Vector2 localPosition, out Vector3 boardPos, out int width, out int height, out Vector2 gridPos)
        {
            World2DScaler.ScreenTouchToWorld2D(actionInfo.currentPosition, out localPosition);

            boardPos.x = transform.localPosition.x - m_gridSize.x * m_gridCnt.x * 0.5f;
            boardPos.y = transform.localPosition.y - m_gridSize.y * m_gridCnt.y * 0.5f;
            boardPos.z = transform.localPosition.z;
            Vector2 newGridIndex;
            Vector2 transPos = localPosition;

            // Only the board's vertical local offset is removed before the hit test; x is passed
            // on as converted.
            transPos.y -= transform.localPosition.y;
            Vector3 sixPos;
            // The bool from SixTouchGrid is not used here, so the return below rests only on
            // whether the index lies inside m_gridCnt.
            SixTouchGrid(transPos, out sixPos, out newGridIndex);

            gridPos.x = sixPos.x; 
            gridPos.y =  sixPos.y;
            
            width = (int)newGridIndex.x;
            height = (int)newGridIndex.y;
            if (width >= 0 && width < m_gridCnt.x && height >= 0 && height < m_gridCnt.y)
            {
                return true;
            }
            return false;
        }

        //pos 世界坐标
        //out toPos board 坐标系下
        public override bool CheckPointToBoard(Vector3 fromPos, out Vector3 toPos, out Vector2 toGrid)
        {
            return SixTouchGrid(fromPos, out toPos, out toGrid);
        }


        /// <summary>
        /// Splits y into two-row bands and first assigns the point to the even row's cell at the
        /// band bottom. Slope tests then move it to the odd row below (height-1) or above
        /// (height+1). Because odd rows are shifted right, on those rows the same column index lies
        /// right of centre and width-1 lies left of it.
        /// </summary>
        public bool SixTouchGrid(Vector3 pos, out Vector3 gridPos, out Vector2 gridIndex)
        {
            bool result = true;
            Vector3 bottomLeft ;
            bottomLeft.x = -m_gridSize.x * m_gridCnt.x * 0.5f;
            bottomLeft.y = -m_gridSize.y * m_gridCnt.y * 0.5f;
            bottomLeft.z = 0;

            int width = Mathf.FloorToInt((pos.x - bottomLeft.x) / m_gridSize.x);
            int height = Mathf.FloorToInt((pos.y - bottomLeft.y) / (m_gridSize.y * 2));

            // Rounding down to an even row makes topY the band bottom and endY its top, two cell
            // heights apart.
            height *= 2;
            float topY = bottomLeft.y + height * m_gridSize.y;
            float topYOffset = bottomLeft.y + height * m_gridSize.y + (m_gridSize.y - m_sixYOffset);
            float centerY = bottomLeft.y + height * m_gridSize.y + m_gridSize.y;
            float endY = bottomLeft.y + height * m_gridSize.y + 2 * m_gridSize.y;
            gridIndex.x = width;
            gridIndex.y = height;

            float centerX = bottomLeft.x + width * m_gridSize.x + m_gridSize.x * 0.5f; 

            float rate = (m_gridSize.y - m_sixYOffset) / (m_gridSize.x * 0.5f);

            // Example with the same sizes and pos (-440,-95): width 0, height 2, topYOffset -70,
            // centerX -450 and rate 0.6. The point is right of centre, and 25/40 = 0.625 > 0.6, so
            // it moves to cell (0,1).
            if (pos.y >= topY && pos.y < topYOffset)
            {
                if (pos.x <= centerX)
                {
                    // A ratio above rate means the point lies below the lower-left slanted edge.
                    if (Mathf.Abs(pos.y - topYOffset) / (pos.x - ((centerX - m_gridSize.x * 0.5f))) > rate)
                    {
                        if (height > 0 && width > 0)
                        {
                            height--;
                            gridIndex.y = height;

                            width--;
                            gridIndex.x = width;
                        }
                        else
                        {
                            result = false;
                        }

                        Debug.Log("BaseTargetsBoard::pingtu_sixTouchGrid left down width:" + gridIndex.x.ToString() + " height:" + gridIndex.y.ToString());
                    }
                }
                else
                {
                    if (Mathf.Abs(pos.y - topYOffset) / ((centerX + m_gridSize.x * 0.5f) - pos.x) > rate)
                    {
                        // A neighbour outside the board sets result false and keeps the original
                        // index.
                        if (height > 0)
                        {
                            height--;
                            gridIndex.y = height;
                        }
                        else
                        {
                            result = false;
                        }

                        Debug.Log("BaseTargetsBoard::pingtu_sixTouchGrid right down width:" + gridIndex.x.ToString() + " height:" + gridIndex.y.ToString());
                    }
                }
            }
            else if (pos.y > centerY && pos.y < endY)
            {
                // The upper zone mirrors the lower one: it measures from centerY and moves to
                // height+1.
                if (pos.x <= centerX)
                {
                    if (Mathf.Abs(pos.y - centerY) / (pos.x - ((centerX - m_gridSize.x * 0.5f))) > rate)
                    {
                        if (height + 1 < m_gridCnt.y && width > 0)
                        {
                            height++;
                            gridIndex.y = height;

                            width--;
                            gridIndex.x = width;
                        }
                        else
                        {
                            result = false;
                        }

                        Debug.Log("BaseTargetsBoard::pingtu_sixTouchGrid left up width:" + gridIndex.x.ToString() + " height:" + gridIndex.y.ToString());
                    }
                }
                else
                {
                    if (Mathf.Abs(pos.y - centerY) / ((centerX + m_gridSize.x * 0.5f) - pos.x) > rate)
                    {
                        if (height + 1 < m_gridCnt.y)
                        {
                            height++;
                            gridIndex.y = height;
                        }
                        else
                        {
                            result = false;
                        }

                        Debug.Log("BaseTargetsBoard::pingtu_sixTouchGrid right up width:" + gridIndex.x.ToString() + " height:" + gridIndex.y.ToString());
                    }
                }
            }
            else
            {
                // Points from topYOffset up to centerY stay in the even-row cell.
                Debug.Log("BaseTargetsBoard::pingtu_sixTouchGrid center move width:" + gridIndex.x.ToString() + " height:" + gridIndex.y.ToString());
            }

            GridIndexToBoardPosition(width, height, out gridPos);

            // This bounds check also rejects points beyond the board's sides or top, where no
            // neighbour shift happened.
            return result && width >= 0 && width < m_gridCnt.x && height >= 0 && height < m_gridCnt.y;
        }
    }
}
