/*
 * Maps positions in board-local space to cells of a rectangular grid and back, and snaps GridInfo
 * children to cell centres. Every mapping rebuilds the bottom-left corner from m_gridSize and
 * m_gridCnt. The virtual three-out CheckPointToBoard does the core mapping: the two wrappers and
 * ConnectGridToBoard all reach it, so a subclass override changes them together. The touch methods
 * turn screen positions into 2D positions through World2DScaler and then add the board's local
 * position, so they work in the parent's space rather than the board's. CreateGrids builds grids
 * of prefab copies, and GetMatchScale fits the board into a view.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Base;

namespace Game.Proj.Game
{
    /// <summary>
    /// A rectangular grid centred on the board origin. Cell (0,0) is at the bottom-left.
    /// </summary>
    public class Board : MonoBehaviour
    {
        /// <summary>
        /// Column count in x and row count in y. Index checks compare whole indices against these
        /// floats, so with a value of 4.5 the index 4 would still pass.
        /// </summary>
        public Vector2 m_gridCnt;

        /// <summary>
        /// Width and height of one cell in board units. They are used as divisors when mapping a
        /// point to a cell, so both must be non-zero.
        /// </summary>
        public Vector2 m_gridSize;

        /// <summary>
        /// Uniform x and y scale that ConnectGridToBoard gives each grid it places. The z scale is
        /// set to 1.
        /// </summary>
        public float m_gridScale = 1f;

        //pos 世界坐标
        // out toPos board 坐标系下
        public bool CheckPointToBoard(Vector3 fromPos, out Vector3 toPos)
        {
            Vector2 toGrid;
            // The grid index is discarded. Because this calls the virtual overload, a subclass
            // mapping applies here too.
            return CheckPointToBoard(fromPos, out toPos, out toGrid);
        }


        // 返回底图的格子索引
        public bool CheckPointToGridIndex(Vector3 fromPos, out Vector2 toGrid)
        {
            Vector3 gridPos;
            // The snapped position is discarded and only the index is returned.
            return CheckPointToBoard(fromPos, out gridPos, out toGrid);
        }

        //设置格子位置
        public virtual bool CheckPointToBoard(Vector3 fromPos, out Vector3 toPos, out Vector2 toGrid)
        {
            // This is the bottom-left corner. For example, 4 cells of size 1 give -2.
            float lbx = -m_gridSize.x * m_gridCnt.x * 0.5f;
            float lby = -m_gridSize.y * m_gridCnt.y * 0.5f;

            // esX is the distance from the left edge measured in cells. With the corner at -2 and
            // size 1, x = -0.3 gives 1.7, which floors to column 1.
            float esX = (fromPos.x - lbx) / m_gridSize.x;
            float esY = (fromPos.y - lby) / m_gridSize.y;

            // On a miss the caller gets its own position back and index (0,0). That index is also
            // a valid cell, so only the return value tells a miss from a hit.
            toPos = fromPos;
            toGrid.x = 0;
            toGrid.y = 0;

            // The upper edges are exclusive, so a point exactly on the right or top border is off
            // the board.
            if (esX >= 0 && esX < m_gridCnt.x && esY >= 0 && esY < m_gridCnt.y)
            {
                Vector3 gridPos;
                int x = Mathf.FloorToInt(esX);
                int y = Mathf.FloorToInt(esY);

                // This snaps to the cell centre. With the corner at -2 and size 1, cell 1 gives
                // -0.5.
                gridPos.x = lbx + x * m_gridSize.x + m_gridSize.x * 0.5f;
                gridPos.y = lby + y * m_gridSize.y + m_gridSize.y * 0.5f;
                // Z is kept from the input here, whereas GridIndexToBoardPosition fixes it at -1.
                gridPos.z = fromPos.z;

                CommonHelper.RoundValue(3, ref gridPos);

                toPos = gridPos;
                toGrid.x = x;
                toGrid.y = y;

                return true;
            }

            return false;
        }

        //格子位置映射到board上，计算格子世界坐标，在board上的缩放
        public virtual bool ConnectGridToBoard(GridInfo gridInfo, bool useOrign = false)
        {
            // Returns false for a missing grid and leaves the grid untouched when it is off the
            // board.
            if (!gridInfo)
            {
                return false;
            }
            Vector3 gridPos;
            Vector2 toGrid;

            // The current grid position is the default, and useOrign switches to GetOrignPos
            // instead.
            Vector3 fromPos = gridInfo.GetGridPos();
            if (useOrign)
            {
                fromPos = gridInfo.GetOrignPos();
            }

            // This is the virtual call, so an overriding board's mapping decides both the result
            // and the snapped position.
            bool result = CheckPointToBoard(fromPos, out gridPos, out toGrid);

            if (result)
            {
                gridInfo.SetGridPos(gridPos);
                // Scale and index are written only on success, together with the position.
                gridInfo.transform.localScale = new Vector3(m_gridScale, m_gridScale, 1f);
                gridInfo.gridIndex = toGrid;
            }

            return result;
        }

        public void CheckAllChildPositionAndScale()
        {
            Debug.Log("Board CheckAllChildPositionAndScale 校准格子的位置和缩放......");

            // Only direct children are visited, and each one that has a GridInfo is snapped in
            // turn. A child that lies off the board keeps its position and scale.
            for (int i = 0; i < transform.childCount; ++i)
            {
                Transform child = transform.GetChild(i);
                if (child && child.GetComponent<GridInfo>() != null)
                {
                    ConnectGridToBoard(child.GetComponent<GridInfo>());
                }
            }
        }

        //格子转化到坐标上
        public virtual void GridIndexToBoardPosition(int gridIndexX, int gridIndexY, out Vector3 boardPosition)
        {
            // Indices are not range-checked. With 4 columns of size 1, index 3 gives 1.5, and
            // index 5 gives a point off the board at 3.5.
            float lbx = -m_gridSize.x * m_gridCnt.x * 0.5f;
            float lby = -m_gridSize.y * m_gridCnt.y * 0.5f;

            float posX = (float)(lbx + gridIndexX * m_gridSize.x + m_gridSize.x * 0.5);
            float posY = (float)(lby + gridIndexY * m_gridSize.y + m_gridSize.y * 0.5);

            // Both coordinates are rounded to 3 decimals with System.Math.Round.
            posX = (float)System.Math.Round(posX, 3);
            posY = (float)System.Math.Round(posY, 3);

            // Z is fixed at -1, not taken from any input.
            boardPosition = new Vector3(posX, posY, -1f);
        }

        //格子转化到坐标上
        public virtual void GridIndexToBoardPositionTL(int gridIndexX, int gridIndexY, out Vector3 boardPosition)
        {
            // This top-left variant starts at the top edge and steps downward, so row 0 is the top
            // row. With 4 rows of size 1, row 0 gives 1.5 and row 3 gives -1.5.
            float lbx = -m_gridSize.x * m_gridCnt.x * 0.5f;
            float lby = m_gridSize.y * m_gridCnt.y * 0.5f;

            float posX = (float)(lbx + gridIndexX * m_gridSize.x + m_gridSize.x * 0.5);
            float posY = (float)(lby - gridIndexY * m_gridSize.y - m_gridSize.y * 0.5);

            posX = (float)System.Math.Round(posX, 3);
            posY = (float)System.Math.Round(posY, 3);

            boardPosition = new Vector3(posX, posY, -1f);
        }

        public virtual void GridIndexToScreenPosition(int gridIndexX, int gridIndexY, out Vector2 screenPosition)
        {
            Vector3 boardPosition;
            // Only the board's local x and y are added here. The board's rotation and scale play
            // no part in this conversion.
            GridIndexToBoardPosition(gridIndexX, gridIndexY, out boardPosition);

            Vector2 worldPosition;
            worldPosition.x = boardPosition.x + transform.localPosition.x;
            worldPosition.y = boardPosition.y + transform.localPosition.y;

            World2DScaler.World2DToScreenTouch(worldPosition, out screenPosition);
        }

        public virtual bool TouchBoard(PointerActionInfo actionInfo, out Vector2 localPosition, out Vector3 boardPos, out int width, out int height, out Vector2 gridPos)
        {
            // The converted touch is compared with corners that include the board's local
            // position, so both are in the parent's space.
            World2DScaler.ScreenTouchToWorld2D(actionInfo.currentPosition, out localPosition);

            // This is the bottom-left corner in parent space, because it adds the board's own
            // local position.
            boardPos.x = (float)System.Math.Round(transform.localPosition.x - m_gridSize.x * m_gridCnt.x * 0.5f, 3);
            boardPos.y = (float)System.Math.Round(transform.localPosition.y - m_gridSize.y * m_gridCnt.y * 0.5f, 3);
            boardPos.z = transform.localPosition.z;

            // width and height are the column and row indices. A touch left of or below the board
            // floors to a negative value. For example, with 4 columns of size 1 and the board at x
            // 1, the corner is at -1, so a touch at x 3 gives column 4, which is out of range.
            width = Mathf.FloorToInt((localPosition.x - boardPos.x) / m_gridSize.x);
            height = Mathf.FloorToInt((localPosition.y - boardPos.y) / m_gridSize.y);

            // gridPos is filled even when the touch misses. Callers should check the return value
            // first.
            gridPos.x = (float)System.Math.Round((m_gridSize.x * width + m_gridSize.x * 0.5f - m_gridSize.x * m_gridCnt.x * 0.5f), 3);
            gridPos.y = (float)System.Math.Round((m_gridSize.y * height + m_gridSize.y * 0.5f - m_gridSize.y * m_gridCnt.y * 0.5f), 3);
            if (width >= 0 && width < m_gridCnt.x && height >= 0 && height < m_gridCnt.y)
            {
                return true;
            }

            return false;
        }

        public bool IsOutOfBoard(PointerActionInfo actionInfo)
        {
            Vector2 localPosition;
            World2DScaler.ScreenTouchToWorld2D(actionInfo.currentPosition, out localPosition);

            // The bounds extend half a cell past every edge.
            float minX = transform.localPosition.x - m_gridSize.x * m_gridCnt.x * 0.5f - m_gridSize.x * 0.5f;
            float minY = transform.localPosition.y - m_gridSize.y * m_gridCnt.y * 0.5f - m_gridSize.y * 0.5f;
            float maxX = transform.localPosition.x + m_gridSize.x * m_gridCnt.x * 0.5f + m_gridSize.x * 0.5f;
            float maxY = transform.localPosition.y + m_gridSize.y * m_gridCnt.y * 0.5f + m_gridSize.y * 0.5f;

            // The method returns true when either coordinate is beyond the widened bounds. With 4
            // columns of size 1 and the board at 0, x must stay within -2.5 to 2.5.
            if (CommonHelper.CompareValue(CompareType.less, localPosition.x, minX)
                || CommonHelper.CompareValue(CompareType.big, localPosition.x, maxX)
                || CommonHelper.CompareValue(CompareType.less, localPosition.y, minY)
                || CommonHelper.CompareValue(CompareType.big, localPosition.y, maxY))
            {
                return true;
            }

            return false;
        }

        public void GetLDPosition(out Vector2 LDPosition)
        {
            // This is the same bottom-left corner used by the mapping methods, in board-local
            // space and rounded to 3 decimals.
            LDPosition.x = (float)System.Math.Round(-m_gridSize.x * m_gridCnt.x * 0.5f, 3);
            LDPosition.y = (float)System.Math.Round(-m_gridSize.y * m_gridCnt.y * 0.5f, 3);
        }

        public void SelectGrid(Vector3 touchPosition, out GameObject selectedGrid)
        {
            // It stays null when no child accepts the point. When several children accept it, the
            // first in child order wins.
            selectedGrid = null;
            for (int childIndex = 0; childIndex < transform.childCount; ++childIndex)
            {
                GridInfo childGrid = transform.GetChild(childIndex).GetComponent<GridInfo>();
                if (childGrid && childGrid.IsTouch(touchPosition))
                {
                    selectedGrid = childGrid.gameObject;
                    break;
                }
            }
        }

        /// <summary>
        /// Cells are indexed [column][row] and named column*100+row. Names stay unique only while
        /// there are fewer than 100 rows.
        /// </summary>
        public void CreateGrids<T>(float col, float row,
                                    float colW, float rowH,
                                    int zOrder, float scale,
                                    GameObject grid, Transform parantTran,
                                    out List<List<T>> sptVector)
        {
            // initX and initY are the centre of cell (0,0). For example, 3 columns of width 2 give
            // -2, so the columns sit at -2, 0 and 2.
            float initX =  -col * colW * 0.5f + (colW * 0.5f);
            float initY =  -row * rowH * 0.5f + (rowH * 0.5f);

            sptVector = new List<List<T>>();
            // col and row are floats, so the loops run up to the next whole number. For example,
            // col 2.5 builds 3 columns.
            for(int i = 0; i < col; i++)
            {
                List<T> rows = new List<T>();
                for(int j = 0; j < row; j++)
                {
                    // The parent is set without keeping the world position, so the local positions
                    // below are relative to parantTran.
                    GameObject gridObject = GameObject.Instantiate(grid);
                    gridObject.transform.SetParent(parantTran, false);
                    gridObject.transform.localPosition = new Vector3(initX + i * colW, initY + j * rowH, zOrder);
                    gridObject.transform.localScale = new Vector3(scale, scale, 1);
                    gridObject.name = string.Format("{0}", i * 100 + j);
                    
                    // A prefab without a T component adds whatever GetComponent returns, which is
                    // null.
                    rows.Add(gridObject.GetComponent<T>());
                }
                sptVector.Add(rows);
            }
        }
        

        public void GetMatchScale(float viewX, float viewY, out float scale)
        {
            // Height-over-width of the view is compared with the board's. A board of 4 by 6 cells
            // of size 1 has a ratio of 1.5, so a 400 by 800 view (ratio 2) takes the width branch.
            // That gives a scale of 100, and the board's height of 600 then fits inside 800.
            float viewRatio = viewY / viewX;

            // If the view is taller than the board, width limits the fit. Otherwise height does.
            if (viewRatio > (m_gridCnt.y * m_gridSize.y) / (m_gridCnt.x * m_gridSize.x))
            {
                //宽屏的情况
                scale = viewX / (m_gridCnt.x * m_gridSize.x);
            }
            else
            {
                //长屏
                scale = viewY / (m_gridCnt.y * m_gridSize.y);
            }
        }

    }
}
