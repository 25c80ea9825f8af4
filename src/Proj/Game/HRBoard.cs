using System.Collections.Generic;
using UnityEngine;
using Game.Base;
using Game.Proj.Manager;
using Game.Proj.UI;

namespace Game.Proj.Game
{
    /// <summary>
    /// Sliding-block board. Each HR child covers m_gridLength cells from its anchor cell
    /// (GridInfo.gridIndex) rightward or upward and slides only along its own axis; the exit block
    /// leaves through the right edge and wins the level.
    /// </summary>
    [RequireComponent(typeof(Board))]
    public class HRBoard : MonoBehaviour
    {
        private Board m_board;
        private List<HR> m_gridVector = new List<HR>();

        private HR m_touchGrid;
        private Vector2 m_touchPointBegin;
        private Vector3 m_touchGridPos;
        // How far the touched block can go back (x) and forward (y) along its axis, in board units.
        private Vector2 m_moveRange;
        private bool m_isStarted;

        private void Awake()
        {
            m_board = GetComponent<Board>();
        }

        private void Start()
        {
            AddTouch();
            m_isStarted = true;
            ResetMe();
        }

        // Only a board enabled again after Start takes its input back here: a new board's first
        // AddTouch waits for Start, after the board it replaces has switched input off.
        private void OnEnable()
        {
            if (m_isStarted)
            {
                AddTouch();
            }
        }

        private void OnDisable()
        {
            RemoveTouch();
        }

        private void AddTouch()
        {
            if (!Singleton<InputController>.instance.isActiveAndEnabled)
            {
                Singleton<InputController>.instance.enabled = true;
            }
            Singleton<InputController>.instance.pressed += Pressed;
            Singleton<InputController>.instance.dragged += Dragged;
            Singleton<InputController>.instance.released += Released;
        }

        private void RemoveTouch()
        {
            Singleton<InputController>.instance.pressed -= Pressed;
            Singleton<InputController>.instance.dragged -= Dragged;
            Singleton<InputController>.instance.released -= Released;
            Singleton<InputController>.instance.enabled = false;
        }

        /// <summary>
        /// Every block goes back to where the level placed it and is registered again in child order.
        /// </summary>
        public void ResetMe()
        {
            MapBoard.instanceMe().m_gameState = GameTranLayerState.eTranEnter;
            m_touchGrid = null;
            m_gridVector.Clear();
            for (int i = 0; i < transform.childCount; i++)
            {
                HR hr = transform.GetChild(i).GetComponent<HR>();
                if (hr)
                {
                    hr.ResetMe();
                    DoConnectGridToBoard(hr);
                }
            }
            MapBoard.instanceMe().m_gameState = GameTranLayerState.eTranWaiteAnswer;
        }

        private void DoConnectGridToBoard(HR hr)
        {
            if (m_board.ConnectGridToBoard(hr.GetComponent<GridInfo>()))
            {
                hr.m_gridVectorIndex = m_gridVector.Count;
                hr.m_isAddToGridVector = true;
                m_gridVector.Add(hr);
            }
        }

        public void CreateHRGrid(int type, int col, int row, bool doConnect)
        {
            GameObject objectItem = null;
            MapBoard.instanceMe().GetGridPrefabe(type, out objectItem);
            if (objectItem)
            {
                GameObject newObject = Instantiate(objectItem);
                newObject.transform.SetParent(transform, false);
                Vector3 vec3Position;
                m_board.GridIndexToBoardPosition(col, row, out vec3Position);
                GridInfoHR gridInfoHR = newObject.GetComponent<GridInfoHR>();
                gridInfoHR.SetGridPos(vec3Position);
                // The origin was captured in Awake, before the block was placed.
                gridInfoHR.BackOrignInfo();
                if (doConnect)
                {
                    DoConnectGridToBoard(newObject.GetComponent<HR>());
                }
            }
        }

        /// <summary>
        /// Position of every block along its own axis, in cells, by m_gridVectorIndex.
        /// </summary>
        private int[] Positions()
        {
            int[] pos = new int[m_gridVector.Count];
            for (int i = 0; i < pos.Length; i++)
            {
                Vector2 index = m_gridVector[i].GetComponent<GridInfo>().gridIndex;
                pos[i] = (int)(m_gridVector[i].m_canMoveDirect == 1 ? index.x : index.y);
            }
            return pos;
        }

        /// <summary>
        /// Cells x0, y0 (the anchor), x1, y1 (exclusive) that block i covers standing at p along its axis.
        /// </summary>
        private int[] Cells(int i, int p)
        {
            HR hr = m_gridVector[i];
            Vector2 index = hr.GetComponent<GridInfo>().gridIndex;
            if (hr.m_canMoveDirect == 1)
            {
                return new int[] { p, (int)index.y, p + hr.m_gridLength, (int)index.y + 1 };
            }
            return new int[] { (int)index.x, p, (int)index.x + 1, p + hr.m_gridLength };
        }

        /// <summary>
        /// True when block i, standing at p along its axis, lies on the board and on no other block.
        /// </summary>
        private bool CanStand(int[] pos, int i, int p)
        {
            int[] a = Cells(i, p);
            if (a[0] < 0 || a[1] < 0 || a[2] > m_board.m_gridCnt.x || a[3] > m_board.m_gridCnt.y)
            {
                return false;
            }
            for (int j = 0; j < pos.Length; j++)
            {
                int[] b = Cells(j, pos[j]);
                if (j != i && a[0] < b[2] && b[0] < a[2] && a[1] < b[3] && b[1] < a[3])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Whole cells block i can slide from where it stands, in direction step (-1 or 1).
        /// </summary>
        private int Reach(int[] pos, int i, int step)
        {
            int k = 0;
            while (CanStand(pos, i, pos[i] + (k + 1) * step))
            {
                k++;
            }
            return k;
        }

        /// <summary>
        /// Index of the exit block when a horizontal one touches the right edge, else -1.
        /// </summary>
        private int OutGridIndex(int[] pos)
        {
            for (int i = 0; i < pos.Length; i++)
            {
                if (m_gridVector[i].m_isOutGrid && m_gridVector[i].m_canMoveDirect == 1 && pos[i] + m_gridVector[i].m_gridLength == m_board.m_gridCnt.x)
                {
                    return i;
                }
            }
            return -1;
        }

        private void CheckBoardState()
        {
            int outIndex = OutGridIndex(Positions());
            if (outIndex >= 0)
            {
                m_gridVector[outIndex].RunOut();
                MapBoard.instanceMe().WinGameDelay(0.5f);
            }
        }

        private void Pressed(PointerActionInfo pointerActionInfo)
        {
            if (MapBoard.instanceMe().m_gameState != GameTranLayerState.eTranWaiteAnswer || pointerActionInfo.startedOverUI)
            {
                return;
            }
            Vector2 touchPosition = TouchPosition(pointerActionInfo);
            GameObject selectGrid;
            m_board.SelectGrid(touchPosition, out selectGrid);
            m_touchGrid = selectGrid ? selectGrid.GetComponent<HR>() : null;
            if (m_touchGrid)
            {
                m_touchPointBegin = touchPosition;
                m_touchGridPos = m_touchGrid.transform.localPosition;
                int[] pos = Positions();
                float gridSize = m_touchGrid.m_canMoveDirect == 1 ? m_board.m_gridSize.x : m_board.m_gridSize.y;
                m_moveRange = new Vector2(Reach(pos, m_touchGrid.m_gridVectorIndex, -1), Reach(pos, m_touchGrid.m_gridVectorIndex, 1)) * gridSize;
            }
        }

        private void Dragged(PointerActionInfo pointerActionInfo)
        {
            if (m_touchGrid == null)
            {
                return;
            }
            // The block follows the finger along its axis, no further than the free cells allow.
            Vector2 touchPosition = TouchPosition(pointerActionInfo);
            Vector3 movePos = m_touchGridPos;
            if (m_touchGrid.m_canMoveDirect == 1)
            {
                movePos.x += Mathf.Max(-m_moveRange.x, Mathf.Min(m_moveRange.y, touchPosition.x - m_touchPointBegin.x));
            }
            else
            {
                movePos.y += Mathf.Max(-m_moveRange.x, Mathf.Min(m_moveRange.y, touchPosition.y - m_touchPointBegin.y));
            }
            m_touchGrid.transform.localPosition = movePos;
        }

        private void Released(PointerActionInfo pointerActionInfo)
        {
            if (m_touchGrid == null)
            {
                return;
            }
            Dragged(pointerActionInfo);
            // Snaps to the nearest whole cell.
            m_board.ConnectGridToBoard(m_touchGrid.GetComponent<GridInfo>());
            m_touchGrid.PlayGridSound();
            m_touchGrid = null;
            CheckBoardState();
        }

        private Vector2 TouchPosition(PointerActionInfo pointerActionInfo)
        {
            Vector2 touchPosition;
            Vector3 boardPos;
            int widthIndex, heightIndex;
            Vector2 gridPos;
            m_board.TouchBoard(pointerActionInfo, out touchPosition, out boardPos, out widthIndex, out heightIndex, out gridPos);
            touchPosition.x -= transform.localPosition.x;
            touchPosition.y -= transform.localPosition.y;
            return touchPosition;
        }

        /// <summary>
        /// Each block is written as its type digit, then its anchor x and y: the 3-character
        /// records that Map10209.UpZipMap reads.
        /// </summary>
        public void GetMapInfo(out string mapInfo)
        {
            mapInfo = "";
            string temp;
            foreach (HR hr in m_gridVector)
            {
                Map10209.Mapinstance().m_typeToSimpleMapId.TryGetValue(hr.m_gridType, out temp);
                mapInfo += temp;
                MapManager.GetInstance().GetPosToStr((int)hr.GetComponent<GridInfo>().gridIndex.x, out temp);
                mapInfo += temp;
                MapManager.GetInstance().GetPosToStr((int)hr.GetComponent<GridInfo>().gridIndex.y, out temp);
                mapInfo += temp;
            }
        }

        /// <summary>
        /// The shortest solution from the blocks' current places, found breadth-first: one
        /// 2-character record per move, the block's index and the cell it slides to along its axis.
        /// Empty when the exit block is already out or cannot get out.
        /// </summary>
        public void GetAnswerInfo(out string answerInfo)
        {
            answerInfo = "";
            int[] start = Positions();
            Dictionary<string, KeyValuePair<string, string>> from = new Dictionary<string, KeyValuePair<string, string>>();
            Queue<int[]> queue = new Queue<int[]>();
            from[string.Join(",", start)] = new KeyValuePair<string, string>(null, "");
            queue.Enqueue(start);
            while (queue.Count > 0)
            {
                int[] pos = queue.Dequeue();
                string key = string.Join(",", pos);
                if (OutGridIndex(pos) >= 0)
                {
                    for (; from[key].Key != null; key = from[key].Key)
                    {
                        answerInfo = from[key].Value + answerInfo;
                    }
                    return;
                }
                for (int i = 0; i < pos.Length; i++)
                {
                    for (int step = -1; step <= 1; step += 2)
                    {
                        for (int p = pos[i] + step; CanStand(pos, i, p); p += step)
                        {
                            int[] next = (int[])pos.Clone();
                            next[i] = p;
                            string nextKey = string.Join(",", next);
                            if (!from.ContainsKey(nextKey))
                            {
                                string blockStr, posStr;
                                MapManager.GetInstance().GetPosToStr(i, out blockStr);
                                MapManager.GetInstance().GetPosToStr(p, out posStr);
                                from[nextKey] = new KeyValuePair<string, string>(key, blockStr + posStr);
                                queue.Enqueue(next);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Slides one block to where the shortest solution takes it next (every move when isAll),
        /// at the hint price.
        /// </summary>
        public void HintAnswer(bool isAll)
        {
            if (MapBoard.instanceMe().m_gameState != GameTranLayerState.eTranWaiteAnswer)
            {
                return;
            }
            string answerInfo;
            GetAnswerInfo(out answerInfo);
            while (answerInfo.Length > 0)
            {
                int i, p;
                MapManager.GetInstance().GetStrToPos(answerInfo.Substring(0, 1), out i);
                MapManager.GetInstance().GetStrToPos(answerInfo.Substring(1, 1), out p);
                int[] cells = Cells(i, p);
                Vector3 vec3Position;
                m_board.GridIndexToBoardPosition(cells[0], cells[1], out vec3Position);
                m_gridVector[i].GetComponent<GridInfo>().SetGridPos(vec3Position);
                m_board.ConnectGridToBoard(m_gridVector[i].GetComponent<GridInfo>());
                answerInfo = isAll ? answerInfo.Substring(2) : "";
            }
            DataManager.GetInstance().doHint();
            EventCenter.Broadcast((int)EventDefine.EventRefreshCoin);
            CheckBoardState();
        }
    }
}
